/*
 * Makes a UI image act like a pressed key. On pointer down it swaps to the active sprite and jumps
 * to the local position of activePosition. On pointer up it restores the inactive sprite and the
 * local position recorded in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
	public class AnimatedButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
		//Inactive position 
		private Vector3 inactivePosition;

		public GameObject activePosition;

		private Sprite _inactiveSprite;
		[SerializeField] private Sprite _spriteToUseWhenActive;
		[SerializeField] private Sprite _imageToUseWhenInactive;

		private string imageToUseWhenInactive = string.Empty;
		public string imageToUseWhenActive = string.Empty;
		
		// Use this for initialization
		void Start () {
			inactivePosition = gameObject.transform.localPosition;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			gameObject.GetComponent<Image>().sprite = _spriteToUseWhenActive;
			gameObject.transform.localPosition = activePosition.transform.localPosition;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			gameObject.GetComponent<Image>().sprite = _imageToUseWhenInactive;
			gameObject.transform.localPosition = inactivePosition;
		}
	}
}
