/*
 * Runs a round of the board game. Start picks a start player if the static index is out of range,
 * sets up music and the car and spinner colours, then plays a spinner intro that ends on the first
 * straight panel. GameUIControl events drive the turns: each move goes through NextTurn, which
 * advances the player index and asks the navigation manager to drive, and FinishedDrive then shows
 * a fork or straight panel. Scores that reach 200 end the game early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JalvaNor.Raccoon.Apps.Instructions;
using JalvaNor.Platypus.Navigation;
using Jalvanor.Thylacine.Commons.Managers;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class GameManager : MonoBehaviour
    {
        [Header("Scene References")]
        public NavigationManager Navigation;
        public GameUIControl GameUI;
        public RoadFactory Roads;

        [Header("Project References")]
        [SerializeField] EndGameScreen endGameObject;
        public BackgroundDataContainer BackgroundData;

        public List<CharacterData> Characters => AppManagerGOL.Instance.PlayersData;
        public int WinnerIndex => winnerIndex;
        public CharacterData RoundWinner => Characters[winnerIndex];
        /// <summary>
        /// Static so the turn owner survives a scene reload; below zero, or past the last player,
        /// means a start player still has to be picked.
        /// </summary>
        public static int currentPlayerIndex = -1;
        CharacterData CurrentPlayer
        {
            get
            {
                return Characters[currentPlayerIndex];
            }
        }
        /// <summary>
        /// This getter has a side effect: every read advances the static index, wrapping with
        /// modulo, so reading it twice skips a player. With 3 players and index 2, it becomes (2 +
        /// 1) % 3 = 0.
        /// </summary>
        CharacterData NextPlayer
        {
            get
            {
                currentPlayerIndex = (currentPlayerIndex + 1) % Characters.Count;
                return CurrentPlayer;
            }
        }

        int winnerIndex;
        bool isDriving;

        protected void OnEnable()
        {
            GameUI.OnContinue += GoStraight;
            GameUI.OnGoLeft   += GoLeft;
            GameUI.OnGoRight  += GoRight;
            GameUI.OnAddScore += AddScore;
        }

        protected void OnDisable()
        {
            GameUI.OnContinue -= GoStraight;
            GameUI.OnGoLeft   -= GoLeft;
            GameUI.OnGoRight  -= GoRight;
            GameUI.OnAddScore -= AddScore;
        }

        protected void Start()
        {
            NavigationManager.isFork = false;

            // The out-of-range check covers the first run (-1) and a reload with fewer players
            // than before; otherwise the previous turn owner is kept.
            if (currentPlayerIndex < 0 || currentPlayerIndex >= Characters.Count)
            {
                currentPlayerIndex = UnityEngine.Random.Range(0, Characters.Count);
            }

            SetupGame();
            StartGame();
        }

        void PlayBGAudio()
        {
            // The music restarts only when no clip, or a different clip, is playing. Remove(0, 7)
            // drops the "Sounds/" prefix so the path compares with the clip name.
            if (AudioManager.Instance.BackgroundPlayer == null || AudioManager.Instance.BackgroundPlayer.clip == null || AudioManager.Instance.BackgroundPlayer.clip.name != AudioFiles.GAME_BACKGROUNDMUSIC.Remove(0, 7))
            {
                AudioManager.Instance.PlayBackgroundAudioFromResource(AudioFiles.GAME_BACKGROUNDMUSIC);
                AudioManager.Instance.BackgroundPlayer.volume = 0.4f;
            }
        }

        void SetupGame()
        {
            string lastScene = JalvaNor.Platypus.Navigation.NavigationManager.Instance.GetPreviousSceneName();

            // Arriving from any scene other than the instructions starts a fresh game: the music
            // stops and restarts after 4 s, and the players are shuffled. Returning from the
            // instructions keeps the order.
            if (lastScene != "gameOfLife_instructions")
            {
                AudioManager.Instance.StopBackgroundAudio();

                Invoke("PlayBGAudio", 4f);

                AppManagerGOL.Instance.ShufflePlayers();
            }
            else
            {
                PlayBGAudio();
            }

            Navigation.Car.SetNextPlayer(CurrentPlayer);

            PlayerColor[] allColors = new PlayerColor[Characters.Count];
            for (int i = 0; i < Characters.Count; ++i)
            {
                allColors[i] = Characters[i].CarColor;
            }

            Navigation.Spinner.SetColors(allColors);
        }

        public void StartGame()
        {
            StartCoroutine(StartGameRoutine());
        }

        /// <summary>
        /// The spinner appears at a random angle, waits 1 s, spins for 4 s to the current player's
        /// colour, flashes and reveals the car, then after 1 s more hides and shows the straight
        /// panel.
        /// </summary>
        IEnumerator StartGameRoutine()
        {
            Navigation.Spinner.SetRandomRotation();
            Navigation.Spinner.Show(false);
            yield return new WaitForSeconds(1);
            Navigation.Spinner.RotateToColor(CurrentPlayer.CarColor, 4);
            yield return new WaitForSeconds(4);
            Navigation.Spinner.FlashCurrentPart();
            Navigation.Car.ShowCar();

            yield return new WaitForSeconds(1);
            Navigation.Spinner.Hide();
            GameUI.ShowStraight();
        }

        public void GoLeft(string selectedProfession)
        {
            Roads.AddRequest(selectedProfession, Characters.Count);
            NextTurn(false);
        }

        public void GoRight(string selectedProfession)
        {
            Roads.AddRequest(selectedProfession, Characters.Count);
            NextTurn(true);
        }

        public void GoStraight()
        {
            NextTurn(true);
        }

        void AddScore(int scoreToAdd)
        {
            // CurrentPlayer is not advanced here, so points go to the player whose turn it is, and
            // negative values from RemoveScorePressed subtract. A total of 200 or more ends the
            // game at once.
            AudioManager.Instance.PlayAudioFromResource("Sounds/tap_car");
            CurrentPlayer.GameScore += scoreToAdd;
            if (CurrentPlayer.TotalScore >= 200)
            {
                InGameWinner();
            }
        }

        void NextTurn(bool goRight)
        {
            // This guard drops input while the car moves; isDriving is reset only by
            // FinishedDrive, which MoveToNextPart receives as its callback.
            if (isDriving) { return; }
            GameUI.HideUI();
            // Reading NextPlayer advances currentPlayerIndex before the move, so the drive and the
            // panels that follow belong to the next player.
            Navigation.MoveToNextPart(NextPlayer, FinishedDrive, goRight);
            isDriving = true;
        }

        public void FinishedDrive()
        {
            isDriving = false;

            if (Navigation.IsFork)
            {
                GameUI.ShowFork();
            }
            else
            {
                GameUI.ShowStraight();
            }
        }

        public void EndRound()
        {
            // The winner is whoever currently holds the turn.
            winnerIndex = currentPlayerIndex;

            AudioManager.Instance.PlayAudioFromResource(AudioFiles.BTN_NEXTPLAYER_ENDGAME);

            GameUI.HideUI();
            EndGameScreen ui = Instantiate(endGameObject);
            ui.transform.SetParent(FindObjectOfType<Canvas>().transform, false);
            Navigation.Spinner.FullHide();
            ui.StartEnd(winnerIndex);
        }

        public void InGameWinner()
        {
            // The first player in list order with 200 or more wins; FindIndex returns -1 if there
            // is none.
            winnerIndex = Characters.FindIndex(obj => obj.TotalScore >= 200);

            GameUI.HideUI();
            EndGameScreen ui = Instantiate(endGameObject);
            ui.transform.SetParent(FindObjectOfType<Canvas>().transform, false);
            Navigation.Spinner.FullHide();
            
            ui.StartAlternativeEnd(winnerIndex);
        }

        public void EndRoundDismissed()
        {
            EndGameScreen ui = FindObjectOfType<EndGameScreen>();
            if (ui != null)
            {
                Destroy(ui);
            }
            NextTurn(true);
        }

        public void AddCharacterToCar(bool male)
        {
            // This fills the first empty peg slot of the current player. When every slot is taken
            // nothing changes, but the car visual still refreshes.
            for (int i = 0; i < CurrentPlayer.Pegs.Length; ++i)
            {
                if (CurrentPlayer.Pegs[i] == PegType.None)
                {
                    CurrentPlayer.Pegs[i] = male ? PegType.Male : PegType.Female;
                    break;
                }
            }

            Navigation.Car.UpdateVisual();
        }

    }
}
