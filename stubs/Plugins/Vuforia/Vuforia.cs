// Stand-in for Vuforia (third-party plug-in): AR camera and image targets, with no camera or
// tracker here. Image targets change status only when the host calls
// TrackableBehaviour.SetStatus(Status) (stand-in member), which raises
// OnTrackableStateChanged(previous, new) on the registered handlers. VuforiaBehaviour raises
// UpdateEvent in each of its Updates. CameraDevice gives a blank 1280x720 Image for a format once
// SetFrameFormat(format, true) registered it, while the camera runs (Stop/Start; IsRunning is a
// stand-in member), and null otherwise. EngineHost.Reset gives a fresh CameraDevice.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { UNKNOWN, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

        private readonly List<ITrackableEventHandler> _handlers = new List<ITrackableEventHandler>();

        public Status CurrentStatus { get; private set; }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { _handlers.Add(handler); }
        public void UnregisterTrackableEventHandler(ITrackableEventHandler handler) { _handlers.Remove(handler); }

        public void SetStatus(Status status)
        {
            var previous = CurrentStatus;
            CurrentStatus = status;
            foreach (var h in _handlers.ToArray())
                h.OnTrackableStateChanged(previous, status);
        }
    }

    public class VuforiaBehaviour : MonoBehaviour
    {
        public event Action UpdateEvent;

        private void Update()
        {
            if (UpdateEvent != null) UpdateEvent();
        }
    }

    public class Image
    {
        public enum PIXEL_FORMAT { RGB888 }

        public int Width { get { return 1280; } }
        public int Height { get { return 720; } }
    }

    public class CameraDevice
    {
        private readonly HashSet<Image.PIXEL_FORMAT> _formats = new HashSet<Image.PIXEL_FORMAT>();

        public static CameraDevice Instance { get; private set; } = new CameraDevice();

        /// <summary> Called by EngineHost.Reset: no format registered, camera running. </summary>
        internal static void ResetHost() { Instance = new CameraDevice(); }

        public bool IsRunning { get; private set; } = true;

        public void SetFrameFormat(Image.PIXEL_FORMAT format, bool enabled)
        {
            if (enabled) _formats.Add(format);
            else _formats.Remove(format);
        }

        public Image GetCameraImage(Image.PIXEL_FORMAT format)
        {
            return IsRunning && _formats.Contains(format) ? new Image() : null;
        }

        public void Start() { IsRunning = true; }
        public void Stop() { IsRunning = false; }
    }

    public class VuforiaRenderer
    {
        /// <summary> The video background settings; no member of it is read. </summary>
        public struct VideoBGCfgData { }

        public static VuforiaRenderer Instance { get; } = new VuforiaRenderer();

        public VideoBGCfgData GetVideoBackgroundConfig() { return new VideoBGCfgData(); }
    }
}
