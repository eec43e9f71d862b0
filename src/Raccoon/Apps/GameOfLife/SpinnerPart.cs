/*
 * One segment of the spinner: SetImages tints its background and car sprite with the same colour
 * and records which player colour the segment stands for.
 */
namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    using UnityEngine;

    public class SpinnerPart : MonoBehaviour
    {
        public SpriteRenderer Background;
        public SpriteRenderer CarVisual;
        public PlayerColor Col;

        public void SetImages(PlayerColor col, Color color)
        {
            Background.color = color;
            CarVisual.color = color;
            Col = col;
        }

    }
}
