/*
 * A single card row for counting: the plus and minus buttons change a per-card counter held
 * between 0 and 4, the label shows it, and each step that is accepted reports plus or minus the
 * card's value to the callback given in Setup. Button listeners are attached on enable and removed
 * on disable, so clicks count only while the object is active. Reset sets the counter to zero
 * without reporting it, so the owner must zero its own total separately.
 */
namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    using System;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class CountCardsElement : MonoBehaviour
    {
        [SerializeField]
        private Image cardImage;
        [SerializeField]
        private Button plusButton;
        [SerializeField]
        private Button minusButton;
        [SerializeField]
        private TextMeshProUGUI counterLabel;
        [SerializeField]
        private int cardValue;

        private bool _counterChanged;
        private int _counterValue;
        private int CounterValue
        {
            get => _counterValue;
            set
            {
                // _counterChanged is true only when the requested value was already in range. At 4,
                // adding one asks for 5, stays 4 and reports nothing.
                _counterValue = Mathf.Clamp(value, 0, 4);
                _counterChanged = _counterValue == value;
            }
        }

        private Action<int> onValueChanged;

        protected void OnEnable()
        {
            this.plusButton.onClick.AddListener(Increment);
            this.minusButton.onClick.AddListener(Decrement);
            this.counterLabel.text = CounterValue.ToString();
        }

        protected void OnDisable()
        {
            this.plusButton.onClick.RemoveListener(Increment);
            this.minusButton.onClick.RemoveListener(Decrement);
        }

        protected void OnDestroy()
        {
            onValueChanged = null;
        }

        public void Setup(Sprite sprite, int value, Action<int> valueChanged)
        {
            // Handlers accumulate: each Setup call adds another handler, and OnDestroy is the only
            // place that clears them.
            onValueChanged += valueChanged;
            this.cardValue = value;
            this.cardImage.sprite = sprite;
        }

        public void SetColor(Color color)
        {
            this.plusButton.targetGraphic.color = color;
            this.minusButton.targetGraphic.color = color;
            this.counterLabel.color = color;
        }

        public void Reset()
        {
            this.CounterValue = 0;
            this.counterLabel.text = CounterValue.ToString();
        }

        private void Increment()
        {
            this.CounterValue += 1;
            this.counterLabel.text = CounterValue.ToString();
            // Only a step that actually moved the counter is reported. For example, a minus press
            // at 0 asks for -1, is clamped back to 0, leaves _counterChanged false and sends
            // nothing.
            if (_counterChanged)
                onValueChanged?.Invoke(cardValue);
        }

        private void Decrement()
        {
            this.CounterValue -= 1;
            this.counterLabel.text = CounterValue.ToString();
            if (_counterChanged)
                onValueChanged?.Invoke(-cardValue);
        }
    }
}
