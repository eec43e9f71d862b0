/*
 * Scales the object and its tiling material together, so the texture keeps a fixed tile density
 * and scrolls with the object's position; it also runs in edit mode.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    [ExecuteInEditMode]
    public class BackgroundScroll : MonoBehaviour
    {
        public bool DoUpdate = false;
        public Material TilingMaterial;
        public float Scale = 1.0f;
        public float Tile = 1.0f;

        private Vector2 offset = Vector2.zero;

        protected void OnEnable()
        {
            if (TilingMaterial == null)
            { TilingMaterial = GetComponent<Renderer>().sharedMaterial; }
        }

        protected void LateUpdate()
        {
            offset = transform.position * Tile;

            if (DoUpdate)
            { SetTiling(); }
        }

        public void SetTiling()
        {
            transform.localScale = Vector3.one * Scale;

            float tile = Scale * Tile;

            TilingMaterial.mainTextureScale = Vector2.one * tile;

            // Centers the tiling on the scaled object: with Scale 3 and Tile 1 the base offset is
            // -1 on both axes, and the position-based scroll is added to it.
            Vector2 texOffset = (Vector2.one * -(((Scale - 1.0f) * 0.5f) * Tile)) + offset;
            TilingMaterial.mainTextureOffset = texOffset;
        }
    }
}
