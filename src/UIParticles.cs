/*
 * Draws a particle system as a UI graphic: each frame it marks the vertices dirty, so the canvas
 * rebuild bakes the current particles into its mesh.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIParticles : MaskableGraphic {

    public ParticleSystemRenderer particleSystemRenderer;
    public bool useTransform;
    public Texture texture;

    void Update() {
        SetVerticesDirty();
    }

    public override Texture mainTexture {
        get {
            // An assigned texture takes the place of the base graphic's texture.
            if (texture) {
                return texture;
            }
            return base.mainTexture;
        }
    }

    protected override void OnPopulateMesh(Mesh m) {
        if (particleSystemRenderer) {
            particleSystemRenderer.BakeMesh(m, useTransform);
        }
    }
}
