using System.Linq;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Phase10
{
    /// <summary>
    /// Controller of the phase10_game scene: shows one panel per named player and runs the rounds.
    /// The round button first opens scoring on every panel, then commits the points entered and
    /// moves the checked players to their next phase, until someone completes phase 10.
    /// </summary>
    public class Phase10Game : MonoBehaviour
    {
        private const int LastPhase = 10;

        private static Phase10Game _instance;

        /// <summary>
        /// Panel i shows AppManager.Players[i] (its _index is i); panels of empty slots are hidden.
        /// </summary>
        [SerializeField]
        private Phase10Player[] _panels;

        private bool _scoring;
        private bool _gameOver;

        /// <summary>
        /// Readies the named players for a new game: phase 1, no points.
        /// </summary>
        public static void NewGame()
        {
            foreach (var player in AppManager.Players.Where(p => p != null))
            {
                player.Phase = 1;
                player.Points = 0;
                player.NewPoints = 0;
            }
        }

        /// <summary>
        /// Recomputes every panel's next-phase checkmark from the points entered: the lowest entry
        /// of the round advances. In Wild rounds the control is each player's own.
        /// </summary>
        public static void UpdateAllCheckmarks()
        {
            if (AppManager.RoundType == RoundType.Wild)
                return;

            var lowest = AppManager.Players.Where(p => p != null).Min(p => p.NewPoints);
            for (var i = 0; i < _instance._panels.Length; i++)
            {
                if (AppManager.Players[i] != null)
                    _instance.SetCheckmark(i, AppManager.Players[i].NewPoints == lowest);
            }
        }

        private void Awake()
        {
            _instance = this;
        }

        private void Start()
        {
            for (var i = 0; i < _panels.Length; i++)
            {
                var player = AppManager.Players[i];
                _panels[i].gameObject.SetActive(player != null);
                if (player == null)
                    continue;

                _panels[i].Name = player.Name;
                _panels[i].Phase = player.Phase;
                _panels[i].Points = player.Points;
                _panels[i].ToggleScoringPhase(false);
            }
        }

        /// <summary>
        /// Round button: opens scoring, or commits the round. A player past phase 10 wins; among
        /// several, the lowest total.
        /// </summary>
        public void NextRound()
        {
            if (_gameOver)
                return;

            _scoring = !_scoring;
            Player winner = null;
            for (var i = 0; i < _panels.Length; i++)
            {
                var player = AppManager.Players[i];
                if (player == null)
                    continue;

                var panel = _panels[i];
                if (!_scoring)
                {
                    panel.UpdatePoints();
                    if (panel.AllowNextPhase)
                        player.Phase++;

                    panel.Phase = player.Phase;
                    panel.Points = player.Points;
                    if (player.Phase > LastPhase && (winner == null || player.Points < winner.Points))
                        winner = player;
                }

                panel.ToggleScoringPhase(_scoring);
                if (_scoring)
                    SetCheckmark(i, false); // clears last round's next-phase flag
            }

            if (winner == null)
                return;

            _gameOver = true;
            for (var i = 0; i < _panels.Length; i++)
            {
                if (AppManager.Players[i] != null)
                    _panels[i].ToggleWinner(AppManager.Players[i] == winner);
            }
        }

        private void SetCheckmark(int index, bool allow)
        {
            _panels[index].UpdateCheckmark(allow);
            // The red border marks who advances, as Normal rounds hide the checkmark itself.
            _panels[index].ScoreSetterTextBorder = !allow;
        }
    }
}
