/*
 * Wires a UI Button to step forward in the navigation history. In Awake it is enabled only when
 * entries exist after the current index, as after going back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalvaNor.Platypus.Navigation
{
    [RequireComponent(typeof(Button))]
    public class NextButton : MonoBehaviour
    {
        private void Awake()
        {
            // Example: history [A,B] at index 0 gives 0 < 1, so the button is enabled.
            GetComponent<Button>().interactable = NavigationManager.Instance.SceneIndex < NavigationManager.Instance.History.Count - 1;
        }
        
        private void OnEnable()
        {
			GetComponent<Button>().onClick.AddListener(ClickHandler);
        }
        
        private void OnDisable()
        {
			GetComponent<Button>().onClick.RemoveListener(ClickHandler);
        }
        
        private void ClickHandler()
        {
            NavigationManager.Instance.LoadNext();
        }
    }
}
