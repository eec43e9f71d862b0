/*
 * Wires a UI Button to step back one entry in the navigation history and disables it in Awake when
 * the history index is already at the first scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalvaNor.Platypus.Navigation
{
    [RequireComponent(typeof(Button))]
    public class BackButton : MonoBehaviour
    {
        private void Awake()
        {
			GetComponent<Button>().interactable = NavigationManager.Instance.SceneIndex > 0;
        }
        
        private void OnEnable()
        {
			// Adding the listener in OnEnable and removing it in OnDisable keeps one listener per
			// enabled period.
			GetComponent<Button>().onClick.AddListener(ClickHandler);
        }
        
        private void OnDisable()
        {
			GetComponent<Button>().onClick.RemoveListener(ClickHandler);
        }
        
        private void ClickHandler()
        {
            NavigationManager.Instance.LoadPrevious();
        }
    }
}
