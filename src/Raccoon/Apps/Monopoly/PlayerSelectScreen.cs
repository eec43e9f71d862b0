/*
 * Player count screen. Start shows the stored count, and the buttons step it between 2 and 5. Each
 * change clears the seated players and stores the new count in AppManager.NumPlayers. The private
 * handlers play the tap sound first.
 */
using JalvaNor.Platypus.Navigation;
using JalvaNor.Raccoon.Apps.Monopoly;
using TMPro;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    public class PlayerSelectScreen : MonoBehaviour
    {
        public GameObject backgroundPlaceholder;
        public TextMeshProUGUI playerCountLabel;

        /// <summary>
        /// Shown until Start replaces it with the stored or seated count.
        /// </summary>
        private int playercount = 2;

        // Use this for initialization
        private void Start()
        {
            AppManager.Singleton.Init();
            // Always true, since NumPlayers is never null. The label shows the chosen count, or
            // else the seated players' count, even when it is 0.
            if (AppManager.Singleton.NumPlayers != null)
            {
                playercount = (int)AppManager.Singleton.NumPlayers;
            }
            playerCountLabel.text = playercount + "";
        }

        private void ShowPlayerPosition()
        {
            PelriroNavigation.PlayTapAudio(PelriroGames.Monopoly);
            NavigationManager.Instance.LoadScene("monopoly_playerPositionScreen");
        }

        private void IncrementPlayers()
        {
            // Increasing is refused above 4, so 5 is the highest count reached this way.
            if (playercount > 4)
                return;
            PelriroNavigation.PlayTapAudio(PelriroGames.Monopoly);
            ChangePlayerCount(1);
        }

        private void DecrementPlayers()
        {
            // Decreasing is refused below 3, so 2 is the lowest count reached this way.
            if (playercount < 3)
                return;
            PelriroNavigation.PlayTapAudio(PelriroGames.Monopoly);
            ChangePlayerCount(-1);
        }

        private void ChangePlayerCount(int delta)
        {
            // Any change wipes seats chosen earlier, so the seating has to be done again for the
            // new count.
            AppManager.Singleton.ResetPlayers();
            playercount += delta;
            // The 1 to 99 clamp never binds for steps from the buttons, which stay within 2 to 5.
            playercount = Mathf.Max(1, playercount);
            playercount = Mathf.Min(99, playercount);
            AppManager.Singleton.NumPlayers = playercount;
            playerCountLabel.text = playercount + "";
        }
    }
}
