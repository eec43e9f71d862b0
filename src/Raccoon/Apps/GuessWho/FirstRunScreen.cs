using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
    public class FirstRunScreen : MonoBehaviour
    {
        ///accessor to see if the first run screen has been shown before
        public static bool ShowFirstRunscreen
        {
            // A missing key reads as 0, so this stays true until this screen's Start has stored 1.
            get { return PlayerPrefs.GetInt(VariableName, 0) <= 0; }
        }

        private static string VariableName = "HasShownFirstRunScreen_GuessWho";

        protected void Start()
        {
            PlayerPrefs.SetInt(VariableName, 1);
        }
    }
}
