/*
 * Shows one player slot on the setup screen. Setup draws a CharacterData's name, car tint and six
 * peg slots and keeps a reference to it. Clear turns the slot back into an empty placeholder with
 * a null reference. The owning scene reads PlayerReference to tell empty slots from filled ones,
 * toggles the buttons through EnableInput and DisableInput, and grows or shrinks the slot by
 * driving its LayoutElement minimum size through the highlight methods.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class PlayerPanel : MonoBehaviour
    {
       [Header("Scene References")]
        [SerializeField]
        private Image _carImage = null;
        [SerializeField]
        private Image[] _pegs = null;
        [SerializeField]
        private TextMeshProUGUI _nameLabel = null;
        [SerializeField]
        private Button _panelButton = null;
        [SerializeField]
        private Button _removeButton = null;

        [Header("Scaling")]
        [SerializeField]
        private LayoutElement _layout;

        [SerializeField]
        private float _minWidth;

        [SerializeField]
        private float _minHeight;

        [Header("Project References")]
        [SerializeField]
        private Sprite _disabledCar = null;
        [SerializeField]
        private Sprite _malePeg = null;
        [SerializeField]
        private Sprite _femalePeg = null;

        private CharacterData _playerReference = null;
        /// <summary>
        /// Minimum size at highlight progress 0; HighlightPanel interpolates from these 206 by 341
        /// values toward _minWidth and _minHeight.
        /// </summary>
        private float _startWidth = 206;
        private float _startHeight = 341;

        //---------------------------------- Public Properties -----------------------------------------------------//
        public CharacterData PlayerReference { get { return _playerReference; } }

        //---------------------------------- Mono  -----------------------------------------------------------------//
        protected void OnEnable()
        {
            _panelButton.onClick.AddListener(PanelClicked);
            _removeButton.onClick.AddListener(RemoveClicked);
        }

        protected void OnDisable()
        {
            _panelButton.onClick.RemoveListener(PanelClicked);
            _removeButton.onClick.RemoveListener(RemoveClicked);
        }

        //---------------------------------- Public  ---------------------------------------------------------------//
        
        public void UpdateVisual()
        {
            // Redraws from the stored reference, so Setup must have run since the last Clear.
            Setup(_playerReference);
        }
        
        public void Setup(CharacterData player)
        {
            _playerReference = player;

            // The remove button appears only on filled slots; Clear hides it again.
            _removeButton.gameObject.SetActive(true);
            _nameLabel.text = player.Name;

            // Only the tint changes here; the car sprite keeps whatever was last assigned, which
            // Clear sets to the disabled car.
            _carImage.color = AppManagerGOL.PlayerColorColor( player.CarColor );
            
            // Assumes six entries in both player.Pegs and _pegs; None hides a slot, and Male or
            // Female shows it with the matching sprite.
            for (int i = 0; i < 6; i++)
            {
                switch (player.Pegs[i])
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
        }

        public void Clear()
        {
            _removeButton.gameObject.SetActive(false);
            
            // SetupSceneScript treats a null reference as an empty slot and adds a new player when
            // that slot is pressed.
            _playerReference = null;
            _nameLabel.text = "?";
            _carImage.sprite = _disabledCar;
            _carImage.color = Color.white;

            foreach (Image peg in _pegs)
            {
                peg.gameObject.SetActive(false);    
            }
        }
        
        public void HighlightPanel(float percentage)
        {
            // Mathf.Lerp clamps the percentage to 0..1, so 0 gives the 206 by 341 start size and 1
            // gives the configured size. For example, 0.5 with _minWidth 306 gives a width of 256.
            _layout.minHeight = Mathf.Lerp( _startHeight, _minHeight, percentage );
            _layout.minWidth  = Mathf.Lerp( _startWidth, _minWidth, percentage );
        }

        public void UnhighlightPanel()
        {
            // Zero minimums drop the enlargement at once, unlike the animated UnhighlightRoutine.
            _layout.minHeight = 0;
            _layout.minWidth  = 0;
        }

        public IEnumerator UnhighlightRoutine()
        {
            // Starts from the current minimums, so the shrink continues smoothly from a partial
            // highlight.
            float initialWidth = _layout.minWidth;
            float initialHeight = _layout.minHeight;

            float duration = 0.5f;
            // Progress advances by frame time over 0.5 seconds, about 30 frames at 60 frames per
            // second. The loop exits once progress passes 1 and never uses exactly 1, so zero is
            // set explicitly afterwards.
            for (float progress = 0; progress <= 1; progress += Time.deltaTime / duration)
            {
                _layout.minWidth = Mathf.Lerp(initialWidth, 0.0f, progress);
                _layout.minHeight = Mathf.Lerp(initialHeight, 0.0f, progress);
                yield return null;
            }

            _layout.minWidth = 0.0f;
            _layout.minHeight = 0.0f;
        }

        public void EnableInput()
        {
            _panelButton.interactable = true;
            _removeButton.interactable = true;
        }

        public void DisableInput()
        {
            _panelButton.interactable = false;
            _removeButton.interactable = false;
        }
        
        //---------------------------------- Private -----------------------------------------------------------------//
        private void PanelClicked()
        {
            
        }

        private void RemoveClicked()
        {
            
        }

        /// <summary>
        /// Runs from the component's context menu in the editor and tilts each peg about Z by a
        /// random angle between -15 and 15 degrees; for example, Random.value 0.25 gives -7.5.
        /// </summary>
        [ContextMenu("rotatePegs")]
        private void RotatePegs()
        {
            foreach (Image peg in _pegs)
            {
                peg.transform.localEulerAngles = Vector3.forward * Mathf.Lerp( -15, 15, UnityEngine.Random.value );
            }
        }
    }
}
