/*
 * Drives the end-of-round sequence through Animator triggers. StartEnd and NextPlayer step through
 * every player except the winner, in PlayersData order, and show the card panel for each one.
 * After the last player, ShowScoreView moves all other players' CardScore to the winner, sets the
 * winner's WinScore to 20 and shows the scores. It also marks the game as over if any TotalScore
 * has reached 200, and picks the highest such player as the new winner. DismissScoreView then
 * clears the per-round scores and either hands back to the GameManager, shows the final winner, or
 * reloads the scene after StartAlternativeEnd.
 */
namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    using Instructions;
    using UnityEngine;

    public class EndGameScreen : MonoBehaviour
    {
        private const string LocaleButtonReplay = "gameOfLife.btnReplay";

        [Header("Scene References")]
        [SerializeField]
        private CountCardsPanel _cardsPanel;
        [SerializeField]
        private ScoreOverview _scoreView;
        [SerializeField]
        private LocalisableTMProUGUI _buttonLabel;

        private Animator _anim;

        private readonly int atHide = Animator.StringToHash("Hide");
        private readonly int atCards = Animator.StringToHash("ShowCards");
        private readonly int atScore = Animator.StringToHash("ShowScore");
        private readonly int atNextPlayer = Animator.StringToHash("NextPlayer");
        private readonly int atEndGame = Animator.StringToHash("Replay");
        private readonly int atScoreOrReplay = Animator.StringToHash("ShowScoreOrReplay");

        /// <summary>
        /// Index into PlayersData of the player whose cards are being counted; both StartEnd and
        /// NextPlayer step past _winnerIndex.
        /// </summary>
        private int _currentPlayerIndex;
        private int _winnerIndex;

        /// <summary>
        /// Set by ShowScoreView once any player's total reaches 200; it selects the branch
        /// DismissScoreView takes.
        /// </summary>
        private bool _endGame;

        /// <summary>
        /// Set only by StartAlternativeEnd; it makes DismissScoreView restart the scene instead of
        /// continuing.
        /// </summary>
        private bool alternativeEnd;

        protected void OnEnable()
        {
            if (_anim == null)
            {
                _anim = this.GetComponent<Animator>();
            }
        }

        public void StartEnd(int winnerIndex)
        {
            this._winnerIndex = winnerIndex;
            this._currentPlayerIndex = 0;
            // Example: if the winner is player 0, counting starts at player 1.
            if (_currentPlayerIndex == winnerIndex)
            {
                _currentPlayerIndex++;
            }
            ShowCardsPanel();
            _cardsPanel.SetNewPlayer(AppManagerGOL.Instance.PlayersData[_currentPlayerIndex]);
        }

        public void StartAlternativeEnd(int winnerIndex)
        {
            _winnerIndex = winnerIndex;
            alternativeEnd = true;
            ShowWinner();
            _anim.SetTrigger(atScoreOrReplay);
        }

        public void ShowReplayScorePanel()
        {
            PelriroNavigation.PlayTapAudio(PelriroGames.GameOfLife);
            _buttonLabel.SetKey(LocaleButtonReplay);
            _scoreView.UpdateScore();
            _anim.SetTrigger(atHide);
            _anim.SetTrigger(atScore);
        }

        public void NextPlayer()
        {
            PelriroNavigation.PlayTapAudio(PelriroGames.GameOfLife);
            // The index is incremented first and then skips the winner. With 3 players and winner
            // 1, index 0 moves to 2, and index 2 moves to 3, which equals Count and ends the
            // counting.
            if (++_currentPlayerIndex == _winnerIndex)
            {
                _currentPlayerIndex++;
            }
            
            if (_currentPlayerIndex < AppManagerGOL.Instance.PlayersData.Count)
            {
                // This trigger does not change the card panel; SetPlayer is what loads the new
                // index into it.
                _anim.SetTrigger(atNextPlayer);
            }
            else
            {
                ShowScoreView();
            }
        }

        public void SetPlayer()
        {
            _cardsPanel.SetNewPlayer(AppManagerGOL.Instance.PlayersData[_currentPlayerIndex]);
        }

        private void Clear()
        {
            for(int i = 0; i < AppManagerGOL.Instance.PlayersData.Count; i++)
            {
                // TotalScore is copied into PreviousScore before the round components are zeroed.
                AppManagerGOL.Instance.PlayersData[i].PreviousScore = AppManagerGOL.Instance.PlayersData[i].TotalScore;
                AppManagerGOL.Instance.PlayersData[i].CardScore = 0;
                AppManagerGOL.Instance.PlayersData[i].GameScore = 0;
                AppManagerGOL.Instance.PlayersData[i].WinScore = 0;
            }
        }

        public void DismissScoreView()
        {
            Clear();
            Hide();

            if (alternativeEnd)
            {
                FindObjectOfType<EndGameScreen>().Restart();
            }
            else
            {
                if (_endGame)
                {
                    ShowWinner();
                    _anim.SetTrigger(atEndGame);
                }
                else
                {
                    // Return to app
                    var manager = FindObjectOfType<GameManager>();
                    manager.EndRoundDismissed();
                    // The one-second delay gives the Hide trigger set above time to start before
                    // the object is removed.
                    Destroy(this.gameObject, 1F);
                }
            }
        }

        public void EndGame()
        {
            Hide();
            ShowWinner();
            _anim.SetTrigger(atEndGame);
        }

        public void ShowWinner()
        {
            FindObjectOfType<CarControl>().ShowWinner(AppManagerGOL.Instance.PlayersData[_winnerIndex]);
            FireWorks.Instance.StartFireWorks();
            FindObjectOfType<ZoomOnCar>().ZoomIn();
        }

        public void Restart()
        {
            PelriroNavigation.PlayTapAudio(PelriroGames.GameOfLife);
            AppManagerGOL.Instance.ClearPlayerScore();
            FireWorks.Instance.StopFireworks();
            PelriroNavigation.ReloadScene();
        }

        private void Hide()
        {
            _anim.SetTrigger(atHide);
        }

        private void ShowCardsPanel()
        {
            _anim.SetTrigger(atCards);
        }

        private void ShowScoreView()
        {
            // Show winner and accumulate totalscore
            FindObjectOfType<CarControl>().ShowPlayer(AppManagerGOL.Instance.PlayersData[_winnerIndex]);
            int playerIndex;
            for (playerIndex = 0; playerIndex < AppManagerGOL.Instance.PlayersData.Count; playerIndex++)
            {
                if(playerIndex != _winnerIndex)
                {
                    // Example: card scores 5, 12 and 8 with winner 1 leave the winner with 25 and
                    // the others with 0.
                    AppManagerGOL.Instance.PlayersData[_winnerIndex].CardScore += AppManagerGOL.Instance.PlayersData[playerIndex].CardScore;
                    AppManagerGOL.Instance.PlayersData[playerIndex].CardScore = 0;
                }
            }
            // WinScore is assigned rather than added, so it is 20 whatever it held before; Clear
            // sets it back to 0.
            AppManagerGOL.Instance.PlayersData[_winnerIndex].WinScore = 20;
            this._scoreView.UpdateScore();
            _anim.SetTrigger(atScore);


            // Check if game ends and update winner index
            int currentScore = 0;
            // Example: totals of 210 and 230 set _endGame and make the 230 player the winner. Ties
            // keep the lower index because the comparison is strict. If no total reaches 200,
            // _winnerIndex stays unchanged. This runs after UpdateScore, so the new index only
            // matters for a later ShowWinner.
            for (int i = 0; i < AppManagerGOL.Instance.PlayersData.Count; i++)
            {
                var currentPlayer = AppManagerGOL.Instance.PlayersData[i];
                if (currentPlayer.TotalScore >= 200)
                {
                    _endGame = true;
                    if (currentPlayer.TotalScore > currentScore)
                    {
                        currentScore = currentPlayer.TotalScore;
                        _winnerIndex = i;
                    }
                }
            }
        }

    }
}
