/*
 * On start, ensures the shared state is initialized and replaces the background music with the
 * clip at _audioPath.
 */
using JalvaNor.Raccoon.Apps.Monopoly;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    public class GameBiddingScreen : MonoBehaviour
    {
        [SerializeField]
        private string _audioPath;
        private void Start()
        {
            AppManager.Singleton.Init();
            Jalvanor.Thylacine.Commons.Managers.AudioManager.Instance.StopBackgroundAudio();
            Jalvanor.Thylacine.Commons.Managers.AudioManager.Instance.PlayBackgroundAudioFromResource(_audioPath);
        }
    }
}
