using System;
using System.Linq;
using static JalvaNor.Raccoon.Apps.Phase10.AppManager;

#pragma warning disable 649

namespace JalvaNor.Raccoon.Apps.Phase10
{
    using Platypus.Navigation;

    using TMPro;

    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// Setup screen where players enter names; the start buttons only become usable once at least
    /// two player slots hold a name.
    /// </summary>
    public class Phase10Setup : MonoBehaviour
    {
        private const int MinimumPlayerCount = 2;

        [SerializeField]
        private Button[] _buttons;
        [SerializeField]
        private Image[] _playerTokens;
        [SerializeField]
        private Sprite _noPlayerTokenSprite;
        [SerializeField]
        private Sprite _playerTokenSprite;

        // Use this for initialization
        void Start()
        {
            // Players is shared app state, so it is cleared on entry to drop names left over from
            // an earlier game.
            Clear(Players);
            // Buttons start disabled because no names have been entered yet.
            ToggleButtons(false);
        }

        /// <summary>
        /// Determines whether to load phase 3 regular or wildcard
        /// </summary>
        public void StartGame()
        {
            // The pressed button's GameObject name picks the mode: any name containing "W" selects
            // Wild, every other name Normal. Renaming the buttons changes the mode they start.
            var isWild = EventSystem.current.currentSelectedGameObject.name.Contains("W");
            AppManager.RoundType = isWild ? RoundType.Wild : RoundType.Normal;
            Phase10Game.NewGame();
            NavigationManager.Instance.LoadScene("phase10_game");
        }

        /// <summary>
        /// Sets the player name in the appmanager when the player fills in a name in the inputfield
        /// </summary>
        /// <param name="index">Index</param>
        public void SetPlayer(int index)
        {
            // Reads the field that raised the event, so this must only be wired to the input
            // fields' own callbacks.
            var inputField = EventSystem.current.currentSelectedGameObject.GetComponent<TMP_InputField>();
            var isEmpty = string.IsNullOrEmpty(inputField.text);
            _playerTokens[index].sprite = isEmpty ? _noPlayerTokenSprite : _playerTokenSprite;
            if (isEmpty)
            {
                // Buttons are only re-evaluated when a slot actually changes, so clearing a field
                // that was already empty does nothing.
                if (Players[index] != null)
                {
                    Players[index] = null;
                    ToggleButtons();
                }
            }
            else
            {
                Players[index] = new Player { Name = inputField.text };
                ToggleButtons();
            }
        }

        private void ToggleButtons()
        {
            // Counts filled slots, not entered text, so the index passed in must be unique per
            // input field.
            ToggleButtons(Players.Count(p => p != null) >= MinimumPlayerCount);
        }

        private void ToggleButtons(bool state)
        {
            // The first button stands for the whole group; if it already matches the state,
            // nothing changes and the punch animation does not replay.
            if (_buttons[0].interactable == state)
            {
                return;
            }

            for (var index = 0; index < _buttons.Length; index++)
            {
                _buttons[index].interactable = state;
                if (state)
                {
                    // The punch only plays when the buttons turn on, as a cue that the game can
                    // start.
                    iTween.PunchScale(_buttons[index].gameObject, Vector3.one / 2f, 0.5f);
                }
            }
        }
    }
}
