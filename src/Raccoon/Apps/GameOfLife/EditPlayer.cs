/*
 * Drives the panel for editing one player. It holds a CharacterData given through
 * SetCharacterToEdit and writes the name, car color and first peg straight into that object as the
 * user taps the gender buttons, color selectors and name field. Each change calls UpdateVisual,
 * which redraws the whole panel from the data, and most changes also play a button sound.
 * Listeners are attached in OnEnable and detached in OnDisable, and a car graphic turns slowly
 * every frame. The owning scene toggles input and the done button through EnableInteraction and
 * DisableInteraction, and asks for pulses on the pegs or name.
 */
using System;
using JalvaNor.Platypus.Localisation;
using Jalvanor.Thylacine.Commons.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class EditPlayer : MonoBehaviour
    {
        [Header("Scene References")]
        [SerializeField]
        private CanvasGroup _group = null;
        [SerializeField]
        private Button _maleButton = null;
        [SerializeField]
        private GameObject _maleGlow = null;
        [SerializeField]
        private Button _femaleButton = null;
        [SerializeField]
        private GameObject _femaleGlow = null;
        [SerializeField]
        private ColorSelector[] _colorButtons = null;
        [SerializeField]
        private Button _doneButton = null;
        [SerializeField]
        private Transform _carSpinner = null;
        [SerializeField]
        private Image _carImage = null;
        [SerializeField]
        private Image[] _pegs = null;
        [SerializeField]
        private InputField _editName = null;

        [Header("Project References")]
        [SerializeField]
        private Sprite _disabledCar = null;
        [SerializeField]
        private Sprite _malePeg = null;
        [SerializeField]
        private Sprite _femalePeg = null;
        /// <summary>
        /// Localisation key for the placeholder shown while the name is empty; NameFieldTapped
        /// compares the field against its localised value.
        /// </summary>
        public const string LocalePlayerName = "gameOfLife.pName";
        
        /// <summary>
        /// Every handler and UpdateVisual dereference this, so SetCharacterToEdit must run before
        /// the panel gets input.
        /// </summary>
        private CharacterData _currentPlayer = null;

        //---------------------------------- Mono  -----------------------------------------------------------------//
        protected void OnEnable()
        {
            // Each listener added here is removed in OnDisable with the same method, so enabling
            // the panel again does not register handlers twice.
            _maleButton.onClick.AddListener(MaleButtonClicked);
            _femaleButton.onClick.AddListener(FemaleButtonClicked);

            foreach (ColorSelector b in _colorButtons)
            {
                b.OnClicked += ColorButtonClicked;
            }

           _editName.characterLimit = 14;
            
            _editName.onEndEdit.AddListener(NameChanged);
            _editName.onValueChanged.AddListener(NameFieldValueChanged);
            // Starts the spinner at a random angle between 0 and 360 degrees about Z.
            _carSpinner.localEulerAngles = Vector3.forward * UnityEngine.Random.Range(0.0f, 360.0f);
        }

        protected void OnDisable()
        {            
            _maleButton.onClick.RemoveListener(MaleButtonClicked);
            _femaleButton.onClick.RemoveListener(FemaleButtonClicked);

            foreach (ColorSelector b in _colorButtons)
            {
                b.OnClicked -= ColorButtonClicked;
            }
            
            _editName.onEndEdit.RemoveListener(NameChanged);
            _editName.onValueChanged.RemoveListener(NameFieldValueChanged);
        }

        protected void Update()
        {
            // Turns 5 degrees per second in the negative direction about Z, whatever the frame
            // rate; a full turn takes 72 seconds.
            _carSpinner.Rotate(Vector3.forward, -5.0f * Time.deltaTime);
        }

        //---------------------------------- Public  ---------------------------------------------------------------//
        public void SetCharacterToEdit(CharacterData character)
        {
            // The object is held by reference, so the edits below change the caller's
            // CharacterData directly.
            _currentPlayer = character;
            UpdateVisual();
        }

        //---------------------------------- Private -----------------------------------------------------------------//
        private void ColorButtonClicked(PlayerColor color)
        {
            _currentPlayer.CarColor = color;
            UpdateVisual();
            PlayButtonSound();
        }

        /// <summary>
        /// If the field still shows the localised placeholder, it is emptied so typing starts on a
        /// blank field; OnClickStuff calls this on a tap.
        /// </summary>
        public void NameFieldTapped()
        {
            if( _editName.text == LanguageManager.Instance.GetLocalisedString(LocalePlayerName ) )
            {
                _editName.text = string.Empty;
            }
        }

        private void NameFieldValueChanged(string currentValue)
        {
        
        }

        private void NameChanged(string newName)
        {
            // The stored name stays empty when the user clears the field; only the field's display
            // falls back to the placeholder.
            _currentPlayer.Name = newName;
            UpdateVisual();
            
            // This must come after UpdateVisual, which copies the stored name into the field and
            // would otherwise overwrite the placeholder with the empty name.
            if (newName == string.Empty)
            {
                _editName.text = LanguageManager.Instance.GetLocalisedString(LocalePlayerName);
            }
            PlayButtonSound();
        }

        private void MaleButtonClicked()
        {
            // Slot 0 of Pegs is the player's own peg; the other slots are left as they are.
            _currentPlayer.Pegs[0] = PegType.Male;
            UpdateVisual();
            PlayButtonSound();
        }

        private void FemaleButtonClicked()
        {
            _currentPlayer.Pegs[0] = PegType.Female;
            UpdateVisual();
            PlayButtonSound();
        }

        private void PlayButtonSound()
        {
            AudioManager.Instance.PlayAudioFromResource("Sounds/btn_setup");
        }
        
        public void EnableInteraction()
        {
            _doneButton.gameObject.SetActive(true);
            // iTween.ScaleFrom animates from the given zero scale back to the scale the object has
            // at the call, so the scale is set to one first and the bounce ends at full size.
            _doneButton.transform.localScale = Vector3.one;
            iTween.ScaleFrom(_doneButton.gameObject, iTween.Hash("time", 0.5f, "scale", Vector3.zero, "easetype", iTween.EaseType.easeOutBounce));
            _group.interactable = true;
            
        }

        public void DisableInteraction()
        {
            _group.interactable = false;
            _doneButton.gameObject.SetActive(false);
        }

        public void PulsePegs()
        {
            // Punches both gender buttons by 0.2 on each axis over 0.7 seconds.
            iTween.PunchScale(_maleButton.gameObject, Vector3.one * 0.2f, 0.7f);
            iTween.PunchScale(_femaleButton.gameObject, Vector3.one * 0.2f, 0.7f);
        }

        public void PulseName()
        {
            iTween.PunchScale(_editName.gameObject, Vector3.one * 0.2f, 0.7f); 
        }

        private void UpdateVisual()
        {
            _editName.text = _currentPlayer.Name;
            
            _carImage.color = AppManagerGOL.PlayerColorColor( _currentPlayer.CarColor );
            // The car keeps the same sprite; only its tint shows the chosen color.
            _carImage.sprite = _disabledCar;
            
            // Assumes Pegs and _pegs each hold at least six entries. None hides a slot, and Male
            // or Female shows it with the matching sprite. For example, Pegs {Female, None, ...}
            // shows only slot 0, with the female sprite.
            for (int i = 0; i < 6; i++)
            {
                switch (_currentPlayer.Pegs[i])
                {
                    case PegType.None:
                        _pegs[i].gameObject.SetActive(false);
                        break;
                    
                    case PegType.Male:
                        _pegs[i].sprite = _malePeg;
                        _pegs[i].gameObject.SetActive(true);
                        break;
                    
                    case PegType.Female:
                        _pegs[i].sprite = _femalePeg;
                        _pegs[i].gameObject.SetActive(true);
                        break;
                }
            }
            
            // Both glows follow slot 0 only, so with Pegs[0] set to None neither is lit.
            _maleGlow.SetActive(_currentPlayer.Pegs[0] == PegType.Male);
            _femaleGlow.SetActive(_currentPlayer.Pegs[0] == PegType.Female);

            // Every selector whose color equals the car color is marked selected and the others
            // are cleared, then each one redraws itself.
            foreach (ColorSelector b in _colorButtons)
            {
                if (b.ButtonColor == _currentPlayer.CarColor)
                {
                    b.Selected = true;
                }
                else
                {
                    b.Selected = false;
                }
                b.UpdateState();
            }
        }
    }
}
