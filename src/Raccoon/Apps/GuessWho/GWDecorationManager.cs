/*
 * Owns the decorations placed under one container. It spawns them from DecorationData, deletes
 * them and keeps their draw order. Both sibling order and the tracking list put the front-most
 * decoration last, and ReorderDecorations turns each sibling index into a local z. SaveDecorations
 * copies the list into GWAppManager.Decorations.
 */
using System.Collections.Generic;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Platypus.Util;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GuessWho {

    public class GWDecorationManager : MonoBehaviour {

        // Singleton
        public static GWDecorationManager Instance;

        // References
        public Transform _decorationsContainer;
        public GWDecoration _decorationPrefab;

        // Variables
        private List<GWDecoration> _decorations = new List<GWDecoration>();

        // Methods
        private void Awake () {
            Instance = this;
        }

        public bool SpawnDecoration (DecorationData data) {

            GWDecoration decoration = Instantiate(_decorationPrefab, _decorationsContainer);
            decoration.SetDecorationData(data);

            _decorations.Add(decoration);
            MoveSpriteToFront(decoration);

            AudioManager.Instance.PlayAudioFromResource(AudioFiles.CROWDEDHAPPYMALLETSSTINGER_CROPPED);

            return true;
        }

        public void DeleteDecoration(GWDecoration decoration) {
            _decorations.Remove(decoration);
            // Destroy takes effect at the end of the frame, so the reorder below still counts this
            // child.
            Destroy(decoration.gameObject);

            ReorderDecorations();
            AudioManager.Instance.PlayAudioFromResource(AudioFiles.TRASH);
        }

        public void MoveSpriteToFront(GWDecoration decoration) {

            decoration.transform.SetAsLastSibling();

            // Re-appends only decorations already tracked, because Remove returns false for any
            // other.
            if (_decorations.Remove(decoration)) {
                _decorations.Add(decoration);
            }

            ReorderDecorations();
        }

        public void ReorderDecorations () {
            for (int i = 0; i < _decorationsContainer.childCount; i++) {
                // With four children, z becomes 0, 0.25, 0.5 and 0.75, so the last sibling gets
                // the largest z.
                float z = ((float) i / _decorationsContainer.childCount);
                _decorationsContainer.GetChild(i).localPosition = _decorationsContainer.GetChild(i).localPosition.Set(null, null, z);
            }
        }

        public void SaveDecorations () {

            // The list is cleared first so that repeated saves replace earlier entries rather than
            // append to them.
            GWAppManager.Decorations.Clear();

            foreach (var decoration in _decorations) {
                GWAppManager.Decorations.Add(decoration.GetDecorationData());
            }
        }
        
    }

}
