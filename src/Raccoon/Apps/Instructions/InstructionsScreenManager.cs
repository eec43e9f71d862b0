using JalvaNor.Platypus.Localisation;
using UnityEngine;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.Instructions
{
    /// <summary>
    /// This script operates all instruction screens; which panels are open currently, when to open them.
    /// </summary>
    public class InstructionsScreenManager : MonoBehaviour
    {
        /// <summary> The animator used to set show/hide triggers from. </summary>
        [Header("Animator")]
        [SerializeField] private Animator _contentPanelAnimator;

        protected void Awake() 
        {

        }

        /// <summary>
        /// Shows panel using the animation controller
        /// </summary>
        /// <param name="trigger">Transition trigger name</param>
        public void ShowPanel(string trigger)
        {
            // The trigger name must match a parameter on the content animator. An unknown name
            // does not change the panel.
            _contentPanelAnimator.SetTrigger(trigger);
        }
    }
}
