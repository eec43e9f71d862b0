/*
 * Shows the first-run screen until its Start records in PlayerPrefs that it has appeared.
 * ToGameScreen then moves on to the seat setup scene.
 */
using JalvaNor.Platypus.Navigation;

using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    public class FirstRunScreen : MonoBehaviour
    {


        private static readonly string VariableName = "HasShownFirstRunScreen_Monopoly";

        public static bool ShowFirstRunscreen
        {
            // A missing key reads as 0, so a fresh install shows the screen.
            get { return (PlayerPrefs.GetInt(VariableName, 0) <= 0); }
        }


        // Use this for initialization
        protected void Start()
        {
            PlayerPrefs.SetInt(VariableName, 1);
        }

        public void ToGameScreen()
        {
            PelriroNavigation.PlayTapAudio(PelriroGames.Monopoly);
            NavigationManager.Instance.LoadScene("monopoly_playerPositionScreen");
        }

    }
}
