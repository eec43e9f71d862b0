/*
 * Runs the player setup screen. A row of PlayerPanel slots mirrors the players held by
 * AppManagerGOL, and a tap on a slot opens the shared EditPlayer panel with a flip animation.
 * DoneEditing checks the edit before flipping back. SetupPlayers rebuilds every slot from the
 * manager's list, and CheckStartButton allows starting only with at least two players. pickedPanel
 * links the slot opened by PlayerPressed to the later DoneEditing call, so PlayerPressed must run
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using JalvaNor.Platypus.Localisation;
using Jalvanor.Thylacine.Commons.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class SetupSceneScript : BaseSceneScript
    {
        [Header("Scene References")]
        [SerializeField]
        private PlayerPanel[] _playerPanels = null;
        [SerializeField]
        private EditPlayer _editPanel = null;
        [SerializeField]
        private Button _startButton = null;

        /// <summary>
        /// The slot being edited; set in PlayerPressed and read by DoneEditing and its routine.
        /// </summary>
        private PlayerPanel pickedPanel;
        
        protected void Start()
        {
            _editPanel.gameObject.SetActive(false);
            
            // Fills the slots from players the manager already holds before the start button state
            // is worked out from them.
            SetupPlayers(false);
            
            CheckStartButton();
            
            AppManagerGOL.Instance.ClearPlayerScore();         
        }

        public void StartGame()
        {
            PelriroNavigation.PlayTapAudio( PelriroGames.GameOfLife );
            PelriroNavigation.LoadGameScene( PelriroGames.GameOfLife );
        }

        public void PlayerPressed(PlayerPanel player)
        {
            // An empty slot gets a fresh player from the manager first, so the edit panel never
            // receives a null CharacterData.
            if( player.PlayerReference == null )
            {
                player.Setup(AppManagerGOL.Instance.AddEmptyPlayer() );
            }
            
            pickedPanel = player;
            StartCoroutine(PlayerPressedRoutine(player));
            PelriroNavigation.PlayTapAudio( PelriroGames.GameOfLife );
        }

        public void RemovePlayer(PlayerPanel player)
        {
            // Every slot is rebuilt after the removal, so the remaining players move toward the
            // front of the row.
            AppManagerGOL.Instance.RemovePlayer(player.PlayerReference);
            SetupPlayers(false);
            AudioManager.Instance.PlayAudioFromResource("Sounds/btn_setup_close");
            
            CheckStartButton();
        }

        private IEnumerator PlayerPressedRoutine(PlayerPanel player)
        {
            // The edit panel gets its data while still hidden, so its contents are ready before it
            // appears.
            _editPanel.SetCharacterToEdit(player.PlayerReference);
            _editPanel.DisableInteraction();
            
            // Every slot loses its highlight and input, so no second slot can be opened during the
            // animation.
            for (int i = 0; i < _playerPanels.Length; i++)
            {
                _playerPanels[i].UnhighlightPanel();
                _playerPanels[i].DisableInput();
            }
            
            _startButton.interactable = false;
            _startButton.gameObject.SetActive(false);
            _editPanel.gameObject.SetActive(false);
            
            yield return new WaitForSeconds(0.1f);
            
            float flipDuration = 0.2f;
            Vector3 HiddenScale = new Vector3(0, 1, 1);
            Vector3 NormalScale = Vector3.one;

            float duration = 0.2f;
            // First half of the flip: the pressed slot's X scale goes from 1 to 0 while its layout
            // size grows. With 0.2 seconds at 60 frames per second, each step adds about 0.083.
            for (float progress = 0; progress <= 1; progress += Time.deltaTime / duration)
            {
                player.HighlightPanel(progress);
            
                player.transform.localScale = Vector3.Lerp(NormalScale, HiddenScale, progress);
                
                yield return null;
            }

            // The loop stops short of exactly 1, so the full highlight size is applied here.
            player.HighlightPanel(1);

            yield return null;

            // The edit panel is moved to where the slot now stands, so it appears in the slot's
            // place.
            Vector3 newPos = player.transform.position;
            _editPanel.transform.position = newPos;
            _editPanel.gameObject.SetActive(true);
            _editPanel.transform.localScale = HiddenScale;

            // Second half of the flip: the edit panel's X scale grows from 0 to 1 over 0.2
            // seconds, then it is set to exactly one and input is enabled.
            for (float progress = 0; progress <= 1; progress += Time.deltaTime / flipDuration)
            {
                _editPanel.transform.localScale = Vector3.Lerp(HiddenScale, Vector3.one, progress);
                yield return null;
            }
            
            _editPanel.transform.localScale = Vector3.one;

            _editPanel.EnableInteraction();
        }

        public void DoneEditing()
        {
            // The player's own peg in slot 0 must be chosen and the manager must accept the name.
            // If either check fails, the matching control pulses instead of closing, and the tap
            // sound plays in both cases.
            bool hasChosenAnyPeg = pickedPanel.PlayerReference.Pegs[0] != PegType.None;
            bool hasNickname = AppManagerGOL.Instance.IsValidName(pickedPanel.PlayerReference.Name );
            
            if (hasChosenAnyPeg && hasNickname != false)
            {
                StartCoroutine(DoneEditingRoutine());
            }
            else
            {
                if (!hasChosenAnyPeg)
                {
                    _editPanel.PulsePegs();
                }

                if (!hasNickname)
                {
                    _editPanel.PulseName();
                }
            }
            PelriroNavigation.PlayTapAudio( PelriroGames.GameOfLife );
        }

        /// <summary>
        /// Reverse flip: the edit panel shrinks to zero X scale, then the picked panel grows back,
        /// and only then do the players' panels and the first free one get input again.
        /// </summary>
        private IEnumerator DoneEditingRoutine()
        {
            _editPanel.DisableInteraction();
            // Rebuilds the slots so the edited data shows when the picked slot scales back; this
            // also turns input back on for the filled slots and the next free one.
            SetupPlayers(false);
            
            float flipDuration = 0.2f;
            Vector3 HiddenScale = new Vector3(0, 1, 1);

            _editPanel.gameObject.SetActive(true);
            _editPanel.transform.localScale = HiddenScale;

            for (float progress = 0; progress <= 1; progress += Time.deltaTime / flipDuration)
            {
                _editPanel.transform.localScale = Vector3.Lerp(Vector3.one, HiddenScale, progress);
                yield return null;
            }

            _editPanel.gameObject.SetActive(false);

            // After the edit panel is hidden, the picked slot's X scale grows back from 0 to 1
            // over 0.2 seconds.
            for (float progress = 0; progress <= 1; progress += Time.deltaTime / flipDuration)
            {
                pickedPanel.transform.localScale = Vector3.Lerp(HiddenScale, Vector3.one, progress);
                yield return null;
            }

            pickedPanel.transform.localScale = Vector3.one;
            // Each slot shrinks its highlight in its own coroutine. Indices up to and including
            // the player count get input; with two players, that is slots 0, 1 and 2.
            for (int i = 0; i < _playerPanels.Length; i++)
            {
                _playerPanels[i].StartCoroutine(_playerPanels[i].UnhighlightRoutine());
                if (i <= AppManagerGOL.Instance.PlayersData.Count)
                {
                    _playerPanels[i].EnableInput();
                }
            }
            CheckStartButton();
        }

        private void CheckStartButton()
        {
            _startButton.gameObject.SetActive(true);
            // Starting needs at least two players, while the button itself is always shown.
            _startButton.interactable = AppManagerGOL.Instance.PlayersData.Count >= 2;
        }
        
        private void SetupPlayers(bool clearPlayers)
        {
            for (int i = 0; i < _playerPanels.Length; i++)
            {
                _playerPanels[i].Clear();
                _playerPanels[i].DisableInput();
            }

            // With clearPlayers false, slot i shows player i for every player, so there must be at
            // least as many slots as players. With true, the manager's list is emptied and every
            // slot stays blank and without input.
            if (!clearPlayers)
            {
                for (int i = 0; i < AppManagerGOL.Instance.PlayersData.Count; i++)
                {
                    _playerPanels[i].Setup(AppManagerGOL.Instance.PlayersData[i]);
                    _playerPanels[i].EnableInput();
                }

                // Below four players, the first free slot at index Count also takes input so a
                // player can be added; three players open slots 0 to 3.
                if (AppManagerGOL.Instance.PlayersData.Count < 4)
                {
                    _playerPanels[AppManagerGOL.Instance.PlayersData.Count].EnableInput();
                }
            }
            else
            {
                AppManagerGOL.Instance.ClearPlayers();
            }
        }
    }
}
