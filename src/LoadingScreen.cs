using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Full-screen overlay drawn over everything. It survives the scene load it covers and removes
/// itself once the new scene has loaded; shown without a load, it stays until Destroy is called.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        // An Image on the root of an overlay canvas fills the screen, and the highest sorting
        // order draws it above every other canvas.
        Canvas canvas = gameObject.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.sortingOrder = short.MaxValue;
        gameObject.AddComponent<Image>().color = Color.black;

        SceneManager.sceneLoaded += HandleOnSceneLoaded;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= HandleOnSceneLoaded;
    }

    private void HandleOnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Destroy();
    }

    /// <summary> Removes the overlay and its GameObject. </summary>
    public void Destroy()
    {
        Object.Destroy(gameObject);
    }
}
