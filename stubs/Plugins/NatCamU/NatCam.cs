// Stand-in for NatCam (third-party plug-in): the device camera pieces src/NatCamU does not hold.
// No device here: Play starts a blank 1280x720 preview on a kept-alive "NatCam" object, which
// raises OnStart on the next frame Update and OnFrame on each later one, until Release.
// CaptureFrame leaves the given texture as it is (the preview is blank). The events are Actions so
// that this stand-in need not reference PreviewCallback in src; handlers are method groups.
// EngineHost.Reset releases the camera and drops the handlers.
using System;
using UnityEngine;

namespace NatCamU.Core
{
    public static class NatCam
    {
        private static Runner _runner;

        public static event Action OnStart, OnFrame;

        /// <summary> Index of the camera to use; DeviceCamera converts to it. </summary>
        public static int Camera { get; set; }

        /// <summary> The preview texture, set when OnStart is raised. </summary>
        public static Texture Preview { get; private set; }

        public static void Play()
        {
            if (_runner)
                return;
            var go = new GameObject("NatCam");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _runner = go.AddComponent<Runner>();
        }

        public static void Release()
        {
            if (_runner)
                UnityEngine.Object.Destroy(_runner.gameObject);
            _runner = null;
        }

        public static void CaptureFrame(Texture2D frame) { }

        /// <summary> Called by EngineHost.Reset: released, no handlers, camera 0. </summary>
        internal static void ResetHost()
        {
            _runner = null;
            Preview = null;
            OnStart = OnFrame = null;
            Camera = 0;
        }

        private class Runner : MonoBehaviour
        {
            private bool _started;

            private void Update()
            {
                if (this != _runner)
                    return;
                if (_started)
                {
                    if (OnFrame != null) OnFrame();
                    return;
                }
                _started = true;
                Preview = new Texture2D(1280, 720);
                if (OnStart != null) OnStart();
            }
        }
    }

    public sealed class DeviceCamera
    {
        private readonly int _index;

        private DeviceCamera(int index) { _index = index; }

        public static readonly DeviceCamera RearCamera = new DeviceCamera(0), FrontCamera = new DeviceCamera(1);

        public static implicit operator int(DeviceCamera camera) { return camera._index; }
    }
}

namespace NatCamU.Core.Platforms
{
    /// <summary> The camera device behind INatCam.Device; no member of it is used. </summary>
    public interface INatCamDevice { }
}

namespace NatCamU.Docs
{
    /// <summary> Marks a type or member with its documentation key; no behaviour. </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class DocAttribute : Attribute
    {
        public DocAttribute(string key) { }
    }
}
