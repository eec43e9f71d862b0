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
        /// Names the person with the text of the input field and closes the dialog.
        /// </summary>
        public void Confirm()
        {
            _decoratePictureScreen.SetName(GetComponentInChildren<TMP_InputField>().text);
            gameObject.SetActive(false);
        }
    }
}
