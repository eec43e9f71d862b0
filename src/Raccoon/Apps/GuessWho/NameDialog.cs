using TMPro;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
    /// <summary>
    /// Asks the name of the person in the picture. DecoratePictureScreen opens it when the picture
    /// has no name yet.
    /// </summary>
    public class NameDialog : MonoBehaviour
    {
        public DecoratePictureScreen _decoratePictureScreen;
        /// <summary>
        /// The screen's name label, which SetName leaves as it is.
        /// </summary>
        public TextMeshProUGUI _pictureNameLabel;

        /// <summary>
        /// Names the person with the text of the input field, shows the name on the screen's label
        /// and closes the dialog.
        /// </summary>
        public void Confirm()
        {
            string text = GetComponentInChildren<TMP_InputField>().text;
            _decoratePictureScreen.SetName(text);
            _pictureNameLabel.text = text;
            gameObject.SetActive(false);
        }
    }
}
