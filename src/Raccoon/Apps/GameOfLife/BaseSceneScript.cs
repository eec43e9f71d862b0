using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
	public class BaseSceneScript : MonoBehaviour {
		
		protected void OnEnable()
		{
			 // NeverSleep keeps the screen awake while this scene runs; SystemSetting on disable
			 // restores the system sleep setting.
			 Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		
		protected void OnDisable()
		{
			 Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
		
		// Call this to reload current scene
		public  void  ReloadScene  ()
		{
			PelriroNavigation.ReloadScene();
		}

	}
}
