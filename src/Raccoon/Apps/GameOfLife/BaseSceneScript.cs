using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
	public class BaseSceneScript : MonoBehaviour {
		
		protected void OnEnable()
		{
			 // -1 keeps the screen awake while this scene runs; -2 on disable restores the system
			 // sleep setting.
			 Screen.sleepTimeout = -1;
		}
		
		protected void OnDisable()
		{
			 Screen.sleepTimeout = -2;
		}
		
		// Call this to reload current scene
		public  void  ReloadScene  ()
		{
			PelriroNavigation.ReloadScene();
		}

	}
}
