/*
 * Connects three sliders and a button to a GameScene's timing. Start copies the current wait range
 * and display time into the sliders. Each Change method writes a slider value back into Game and
 * shows it with one decimal, e.g. 3 shows "3.0" in an English culture. ToggleAutoSpin flips auto
 * spin and relabels its button.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.Twister
{
    public class ParameterAdjustment : MonoBehaviour
    {
        public GameScene Game;

        public TextMeshProUGUI WaitRangeMinLabel;
        public TextMeshProUGUI WaitRangeMaxLabel;
        public TextMeshProUGUI DisplayTimeLabel;
        public TextMeshProUGUI AutoSpinLabel;

        public Slider WaitRangeMinSlider;
        public Slider WaitRangeMaxSlider;
        public Slider DisplayTimeSlider;

        protected void Start()
        {
            WaitRangeMinSlider.value = Game.WaitRange.Min;
            WaitRangeMaxSlider.value = Game.WaitRange.Max;
            DisplayTimeSlider.value = Game.DisplayTime;
            UpdateAutoSpin();
        }

        /// <summary>
        /// Min and Max are written separately; nothing here keeps Min at or below Max.
        /// </summary>
        public void ChangeWaitRangeMin(float value)
        {
            Game.WaitRange.Min = value;
            WaitRangeMinLabel.text = value.ToString("n1");
        }

        public void ChangeWaitRangeMax(float value)
        {
            Game.WaitRange.Max = value;
            WaitRangeMaxLabel.text = value.ToString("n1");
        }


        public void ChangeDisplayTime(float value)
        {
            Game.DisplayTime = value;
            DisplayTimeLabel.text = value.ToString("n1");
        }

        public void ToggleAutoSpin()
        {
            Game.AutoSpin = !Game.AutoSpin;
            UpdateAutoSpin();
        }

        private void UpdateAutoSpin()
        {
            // The label names what the next toggle will do.
            AutoSpinLabel.text = Game.AutoSpin ? "Disable auto spin" : "Enable auto spin";
        }
    }
}
