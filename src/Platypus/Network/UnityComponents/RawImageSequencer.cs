/*
 * Shows a completed download as the texture of the required RawImage on the same GameObject. It
 * also keeps an optional AspectRatioFitter matched to the image's proportions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalvaNor.Platypus.Network.UnityComponents
{
    [RequireComponent(typeof(RawImage))]
    public class RawImageSequencer: BaseSequencerComponent
    {
        protected override void OnDownloadComplete(IDownloadObject downloadObject, DownloadResultObject downloadResultObject)
        {
            base.OnDownloadComplete(downloadObject, downloadResultObject);
            GetComponent<RawImage>().texture = downloadResultObject.Image;
            if (GetComponent<AspectRatioFitter>() != null)
            {
                // Multiplying by 1f forces float division, so a 1920 by 1080 image gives about
                // 1.78 rather than 1.
                GetComponent<AspectRatioFitter>().aspectRatio = 1f * downloadResultObject.Image.width / downloadResultObject.Image.height;
            }
        }
    }
}
