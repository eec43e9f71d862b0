/*
 * On start, initializes the shared state and plays the clip at _bgAudioPath as background audio.
 */
using JalvaNor.Raccoon.Apps.Monopoly;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    public class GameScreen : MonoBehaviour
    {
        [SerializeField]
        private string _bgAudioPath;
        private void Start()
        {
            AppManager.Singleton.Init();
            Jalvanor.Thylacine.Commons.Managers.AudioManager.Instance.PlayBackgroundAudioFromResource(_bgAudioPath);
        }
    }
}
