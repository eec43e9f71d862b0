/*
 * Holds the inspector-set URL and stop-on-success flag for a download source. The required
 * sequencer on the same GameObject reads both when it builds its queue, so edits made before it
 * starts take effect.
 */
using UnityEngine;

namespace JalvaNor.Platypus.Network.UnityComponents
{
    [RequireComponent(typeof(BaseSequencerComponent))]
    public class BaseDownloadComponent: MonoBehaviour
    {
        [SerializeField]
        private string _url = string.Empty;
        [SerializeField]
        private bool _stopOnSuccess = false;

        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }
        public bool StopOnSuccess
        {
            get
            {
                return _stopOnSuccess;
            }
            set
            {
                _stopOnSuccess = value;
            }
        }
        void Start() { }
    }
}
