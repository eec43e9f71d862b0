/*
 * Declares the contract a platform camera backend fulfils: start and per-frame preview events, a
 * selectable camera index, the preview texture, playback control, and photo or frame capture.
 */
namespace NatCamU.Core.Platforms
{
    using UnityEngine;

    public interface INatCam
    {
        #region --Client API--

        event PreviewCallback OnStart;
        event PreviewCallback OnFrame;
        INatCamDevice Device { get; }
        int Camera { get; set; }
        Texture Preview { get; }
        bool IsPlaying { get; }
        bool HasPermissions { get; }
        void Play();
        void Pause();
        void Release();
        /// <summary>
        /// The photo reaches the caller through the callback, not a return value.
        /// </summary>
        void CapturePhoto(PhotoCallback callback);
        void CaptureFrame(Texture2D frame);
        void CaptureFrame(byte[] pixels, bool flip);
        #endregion
    }
}
