/*
 * A sprite decoration the player can pick up and place. SetDecorationData applies saved sprites
 * and local transform, and GetDecorationData snapshots them back. Pointer down and pointer up
 * toggle a held state, which swaps in the glow sprite, darkens it and lifts the mask so the
 * decoration shows fully while dragged. The held decoration is published through the static
 * CurrentActiveDecoration, which GWBin reads.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace JalvaNor.Raccoon.Apps.GuessWho {
    [RequireComponent(typeof(SpriteRenderer))]
    public class GWDecoration : GWMoveable, IPointerUpHandler, IPointerDownHandler {

        // Singleton
        public static GWDecoration CurrentActiveDecoration;

        // Variable
        private GWDecorationManager _manager;
        private PolygonCollider2D _collider;
        private DecorationSprite _decorationSprites;
        public bool IsActive { get; private set; }

        // Methods
        protected void Awake () {
            _manager = GWDecorationManager.Instance;
        }

        public void ToggleGlow(bool state) {

            SpriteRenderer.sprite = _decorationSprites.GetSprite(state);
            // Color.white * 0.75 scales alpha too, giving (0.75, 0.75, 0.75, 0.75).
            SpriteRenderer.color = state ? Color.white * 0.75f : Color.white;
            IsActive = state;
            GetComponent<SpriteRenderer>().maskInteraction = state ? SpriteMaskInteraction.None : SpriteMaskInteraction.VisibleInsideMask;

        }

        public void SetDecorationData (DecorationData data) {
            _decorationSprites = data.DecorationSprite;

            transform.localPosition = data.LocalPosition;
            transform.localRotation = data.LocalRotation;
            transform.localScale = Vector3.one * data.LocalScale;

            SpriteRenderer.sprite = data.DecorationSprite.Normal;

            // The collider is added after the sprite is assigned so that its outline is generated
            // from that sprite.
            _collider = gameObject.AddComponent<PolygonCollider2D>();
        }

        public DecorationData GetDecorationData () {
            return new DecorationData(_decorationSprites) {
                LocalPosition = transform.localPosition,
                LocalRotation = transform.localRotation,
                LocalScale = transform.localScale.x,
            };
        }

        public void OnPointerUp(PointerEventData eventData) {
            ToggleGlow(false);
        }

        public void OnPointerDown(PointerEventData eventData) {
            ZPos = 1f;
            // This stays set after pointer up; only IsActive tells whether the decoration is still
            // held.
            CurrentActiveDecoration = this;
            ToggleGlow(true);
        }

    }

}
