/*
 * When the component is added or reset in the editor, an empty camera field defaults to
 * Camera.main.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
	public class EditPicture : MonoBehaviour
	{
		[Header("References")]
		
		public Camera camera;

		void Reset()
		{
			if (camera == null)
			{
				
				camera = Camera.main;
			}
		}
		
		private void Awake()
		{
			
		}
	}
}
