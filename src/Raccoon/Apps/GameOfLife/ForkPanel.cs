/*
 * A two-button choice panel for a road fork: each button plays a tap sound and raises
 * OnLeftClicked or OnRightClicked, and SetData puts the two location keys on the labels. Listeners
 * exist only while the object is enabled. Enable and Disable switch interactivity through the
 * CanvasGroup that the first OnEnable looks up, so until then they do nothing.
 */
namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    using Instructions;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class ForkPanel : MonoBehaviour
    {
        [SerializeField]
        private Button _leftButton;
        [SerializeField]
        private Button _rightButton;
        [SerializeField]
        private LocalisableTMProUGUI _leftLabel;
        [SerializeField]
        private LocalisableTMProUGUI _rightLabel;

        public Action OnLeftClicked;
        public Action OnRightClicked;

        private CanvasGroup _cGroup;

        protected  void OnEnable()
        {
            if (_cGroup == null)
            {
                _cGroup = this.GetComponent<CanvasGroup>();
            }
            this._leftButton.onClick.AddListener(GoLeft);
            this._rightButton.onClick.AddListener(this.GoRight);
        }

        protected void OnDisable()
        {
            this._leftButton.onClick.RemoveListener(GoLeft);
            this._rightButton.onClick.RemoveListener(this.GoRight);
        }

        public void Enable()
        {
            if (_cGroup != null)
            {
                _cGroup.interactable = true;
            }
        }

        public void Disable()
        {
            if (_cGroup != null)
            {
                _cGroup.interactable = false;
            }
        }

        public void GoLeft()
        {
            PelriroNavigation.PlayTapAudio(PelriroGames.GameOfLife);
            this.OnLeftClicked?.Invoke();
        }
        public void GoRight()
        {
            PelriroNavigation.PlayTapAudio(PelriroGames.GameOfLife);
            this.OnRightClicked?.Invoke();
        }

        /// <summary>
        /// Only the location keys are shown here; the profession keys in ForkDirections are not
        /// used by this panel.
        /// </summary>
        public void SetData(ForkDirections data)
        {
            _leftLabel.SetKey(data.LeftLocationKey);
            _rightLabel.SetKey(data.RightLocationKey);
        }

    }
}
