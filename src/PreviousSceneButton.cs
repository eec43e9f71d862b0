/*
 * On tap, plays the game's tap sound, then shows the loading screen and loads the scene that
 * navigation history returns as previous.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Listing IPointerClickHandler again sends clicks to this class's method, and the base call keeps
/// the tap sound.
/// </summary>
public class PreviousSceneButton : TapAudioButton, IPointerClickHandler
{
    private void Awake()
    {
        if (JalvaNor.Platypus.Navigation.NavigationManager.Instance.History.Count <= 0)
        {
            Debug.LogWarning("No scenes in scene history for previous scene button script!");
        }
    }
    
    public void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        PelriroNavigation.LoadScene(JalvaNor.Platypus.Navigation.NavigationManager.Instance.GetPreviousSceneName());
    }
}
