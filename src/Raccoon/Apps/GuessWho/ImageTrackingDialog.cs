using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
    /// <summary>
    /// Hint to scan a sticker card; TrackingResult hides it once a card is found.
    /// </summary>
    public class ImageTrackingDialog : MonoBehaviour
    {
    }
}
