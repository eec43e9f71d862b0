using Firebase.Analytics;
using UnityEngine;

public class PelriroSceneAnalytics : MonoBehaviour
{
    protected void OnEnable()
    {
        // Keeps the screen awake while this component is enabled. The system setting is restored
        // on disable.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    protected void OnDisable()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    private void Start()
    {
        // Reports the key last built by PelriroNavigation.GetScene, so scenes loaded by name
        // directly report the previous key.
        string scene = PelriroNavigation.CurrentSceneName;
        FirebaseAnalytics.SetCurrentScreen(scene, null);
    }
}
