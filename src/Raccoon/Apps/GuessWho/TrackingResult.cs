/*
 * Reacts to a Vuforia image target's tracking state: once registered with the target's
 * TrackableBehaviour in Start, each status change arrives in OnTrackableStateChanged, which counts
 * detected, tracked and extended-tracked as found. Finding the target hides the image-tracking
 * dialog and adds the configured decoration to the decorate screen.
 */
using UnityEngine;
using Vuforia;

namespace JalvaNor.Raccoon.Apps.GuessWho {
    /// <summary>
    /// Guarantees the GetComponent calls in Start and OnDestroy find a TrackableBehaviour.
    /// </summary>
    [RequireComponent(typeof(TrackableBehaviour))]
    public class TrackingResult : MonoBehaviour, ITrackableEventHandler  {
        #region publicvars

        #endregion
        #region privatevars
        //============================[ Editor Params ]===========================
        [SerializeField] DecorationSprite  _decoration = default;
        [SerializeField] ImageTrackingDialog _imageTrackingDialog = default;
        [SerializeField] DecoratePictureScreen _decoratePictureScreen = default;

        #endregion
        #region unitymethods
        //====================================[ Unity methods ]=====================================
        void OnValidate() {
            // In the editor the game object takes the decoration's name, or a placeholder when
            // none is set, so each tracker can be told apart in the hierarchy.
            name = _decoration == null ? "__Decoration not set__" : _decoration.name;
        }

        void Start() {
            GetComponent<TrackableBehaviour>().RegisterTrackableEventHandler(this);
        }

        void OnDestroy() {
            GetComponent<TrackableBehaviour>().UnregisterTrackableEventHandler(this);
        }

        #endregion
        #region publicmethods
        public void OnTrackableStateChanged( TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus) {
            // Any other status goes to OnTrackingLost; a change between two of these three, such
            // as DETECTED then TRACKED, counts as found again.
            if(newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED || newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED ) {
                OnTrackingFound();
            }
            else {
                OnTrackingLost();
            }
        }
        #endregion
        #region privatemethods
        private void OnTrackingFound() {
            _imageTrackingDialog.gameObject.SetActive(false);

            // Each found event adds SpawnCount decorations, each with its own DecorationData built
            // from the same sprite; a SpawnCount of 3 adds three.
            for(int i = 0; i < _decoration.SpawnCount; i++) {
                _decoratePictureScreen.AddDecorationPrefabWithData(new DecorationData(_decoration));
            }
        }

        private void OnTrackingLost() {

        }

        #endregion
    }
}
