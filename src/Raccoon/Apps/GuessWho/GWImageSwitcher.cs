/*
 * Picks the share button sprite at Awake: the Android sprite on Android, and the iOS sprite on
 * every other platform, the editor included.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.GuessWho {
    public class GWImageSwitcher : MonoBehaviour {

        [SerializeField] private Sprite _shareAndroidButton;
        [SerializeField] private Sprite _shareIosButton;
    
        private void Awake() {
            if (Application.platform == RuntimePlatform.Android) {
                GetComponent<Image>().sprite = _shareAndroidButton;
            }
            else {
                GetComponent<Image>().sprite = _shareIosButton;
            }
        }

    }
}
