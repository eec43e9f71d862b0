using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
    /// <summary>
    /// A picture to decorate: the image, where it came from, the person's name and, for album
    /// pictures, its placement in the frame.
    /// </summary>
    public class Picture
    {
        public readonly Texture2D Image;
        public readonly PictureType Type;
        public string Name;

        public Vector3 LocalPosition = Vector3.zero;
        public Quaternion LocalRotation = Quaternion.identity;
        public float LocalScale = 1f;

        public Picture(Texture2D image, PictureType type)
        {
            Image = image;
            Type = type;
        }
    }
}
