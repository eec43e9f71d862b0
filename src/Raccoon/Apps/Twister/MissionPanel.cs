/*
 * Shows a Twister mission card. ShowMission sets the background sprite and tint from the color,
 * the icon from the mission type and both labels from one locale key. It then sets the animator's
 * Visible bool and plays the swirl sound. The delayed overload waits in a coroutine before doing
 * the same. Hide clears Visible, and the public Visible property mirrors the animator state for
 * callers.
 */
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Raccoon.Apps.Instructions;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace JalvaNor.Raccoon.Apps.Twister
{
    public class MissionPanel : MonoBehaviour
    {
        [Header("scene references")]
        [SerializeField]
        private LocalisableTMProUGUI _topLabel;
        [SerializeField]
        private LocalisableTMProUGUI _bottomLabel;
        [SerializeField]
        private Image _colorBg;
        [SerializeField]
        private Image _backgroundImage;
        [SerializeField]
        private Image _typeImage;
        [SerializeField]
        private Animator _anim;
        [Header("project references")]
        [SerializeField]
        private Sprite _redBg, _blueBg, _greenBg, _yellowBg;
        [SerializeField]
        private Sprite _actionSprite, _impressionSprite;
        [Header("values")]
        [SerializeField]
        private Color _redColor, _blueColor, _greenColor, _yellowColor;

        /// <summary>
        /// Hashed once so each SetBool call avoids a string lookup.
        /// </summary>
        private readonly int _bVisible = Animator.StringToHash("Visible");

        public bool Visible { get; private set; }

        /// <summary>
        /// The delay runs as a coroutine on this component, so deactivating the GameObject before
        /// it fires cancels the card.
        /// </summary>
        public void ShowMission(MissionType type, TwisterColor color, string actionKey, float delay)
        {
            StartCoroutine(ShowMissionRoutine(type, color, actionKey, delay));
        }

        private IEnumerator ShowMissionRoutine(MissionType type, TwisterColor color, string actionKey, float delay)
        {
            yield return new WaitForSeconds(delay);

            ShowMission(type, color, actionKey);
        }

        public void ShowMission(MissionType type, TwisterColor color, string actionKey)
        {
            SetBackground(color);
            SetTypeImage(type);
            _topLabel.SetKey(actionKey);
            _bottomLabel.SetKey(actionKey);

            Visible = true;
            _anim.SetBool(_bVisible, true);
            AudioManager.Instance.PlayAudioFromResource(AudioFiles.SWIRL_TWI);
        }

        private void ResumeBgAudio()
        {
            AudioManager.Instance.FadeInAudio(AudioManager.Instance.BackgroundPlayer, 1);
        }

        public void Hide()
        {
            Visible = false;
            _anim.SetBool(_bVisible, false);
        }

        private void SetBackground(TwisterColor color)
        {
            // A color outside the four cases leaves the sprite null and the tint Color.clear.
            Sprite backgroundSprite = null;
            Color c = Color.clear;

            switch (color)
            {
                case TwisterColor.Red:
                    backgroundSprite = _redBg;
                    c = _redColor;
                    break;
                case TwisterColor.Blue:
                    backgroundSprite = _blueBg;
                    c = _blueColor;
                    break;
                case TwisterColor.Green:
                    backgroundSprite = _greenBg;
                    c = _greenColor;
                    break;
                case TwisterColor.Yellow:
                    backgroundSprite = _yellowBg;
                    c = _yellowColor;
                    break;
            }

            _backgroundImage.sprite = backgroundSprite;
            _colorBg.color = c;
        }

        /// <summary>
        /// An unlisted type keeps the previous icon; SetNativeSize then resizes the image to the
        /// sprite's pixel size.
        /// </summary>
        private void SetTypeImage(MissionType type)
        {
            switch (type)
            {
                case MissionType.Action:
                    _typeImage.sprite = _actionSprite;
                    break;
                case MissionType.Impression:
                    _typeImage.sprite = _impressionSprite;
                    break;
            }
            _typeImage.SetNativeSize();
        }
    }
}
