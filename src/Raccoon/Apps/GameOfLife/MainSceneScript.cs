/*
 * Inherits the screen-awake behaviour of BaseSceneScript; Awake does nothing.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
	public class MainSceneScript : BaseSceneScript
	{ 
		protected void Awake()
		{
		}
	}
}
