/*
 * Shared Twister pieces: audio resource paths, a serializable Min/Max Range that returns a random
 * float within it, and a BaseScene that keeps the screen awake while enabled and restores the
 * system setting when disabled. FirstRunScreen builds on BaseScene and marks in PlayerPrefs that
 * it has been shown.
 */
using Jalvanor.Thylacine.Commons.Managers;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

#pragma warning disable 0067

namespace JalvaNor.Raccoon.Apps.Twister
{
    public abstract class AudioFiles
    {
        public const string BTN_TWI = "Audio/btn_TWI";
        public const string POINTER_TWI = "Audio/pointer_TWI";
        public const string SLIDE_TWI = "Audio/slide_TWI";
        public const string SOUNDTRACK_TWI = "Audio/soundtrack_TWI";
        public const string SWIRL_TWI = "Audio/swirl_TWI";
    }

    [Serializable]
    public class Range
    {
        public float Min;
        public float Max;

        /// <summary>
        /// Each read draws a new value; Unity's float Random.Range can return either end.
        /// </summary>
        public float RandomValue { get { return Random.Range(Min, Max); } }

        public void ChangeMinValue(float value) { Min = value; }
        public void ChangeMaxValue(float value) { Max = value; }
    }

    public class BaseScene : MonoBehaviour
    {
        protected void OnEnable()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        protected void OnDisable()
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        public void ReloadScene()
        {
            PelriroNavigation.ReloadScene();
        }

        public static void ButtonClicked()
        {
            AudioManager.Instance.PlayAudioFromResource("Audio/btn_TWI");
        }
    }

    public class FirstRunScreen : BaseScene
    {
        private static string VariableName = "HasShownFirstRunScreen_Twister";

        public static bool ShowFirstRunscreen
        {
            // True until a FirstRunScreen's Start stores 1; any stored value above 0 counts as
            // shown.
            get { return PlayerPrefs.GetInt(VariableName, 0) <= 0; }
        }

        public static string NextScene = string.Empty;

        protected void Start()
        {
            PlayerPrefs.SetInt(VariableName, 1);
        }
    }
}
