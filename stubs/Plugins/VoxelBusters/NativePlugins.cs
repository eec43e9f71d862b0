// Stand-in for VoxelBusters Native Plugins (third-party plug-in): the OS alert dialog, share sheet
// and image picker. Nothing opens here: each call keeps its request and callback until the host
// answers it through these stand-in members (not plug-in API):
//   NPBinding.UI.OpenDialog (UI.AlertDialog: Title, Message, Buttons; null when none is open)
//   NPBinding.UI.Answer(string buttonText): closes the dialog, calls back with that button text
//   NPBinding.Sharing.OpenSheet (the ShareSheet shown, or null), Sharing.Close(eShareResult result)
//   NPBinding.MediaLibrary.PendingPick (eImageSource?, null when none), AllowsImageEditing,
//   MediaLibrary.FinishPick(ePickImageFinishReason reason, Texture2D image)
// A newer request replaces an unanswered one; EngineHost.Reset drops them all.
using System;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eShareOptions { UNDEFINED }
    public enum eShareResult { CLOSED }
    public enum eImageSource { ALBUM }
    public enum ePickImageFinishReason { SELECTED, CANCELLED, FAILED }

    public static class NPBinding
    {
        static NPBinding() { ResetHost(); }

        public static UI UI { get; private set; }
        public static Sharing Sharing { get; private set; }
        public static MediaLibrary MediaLibrary { get; private set; }

        /// <summary> Called by EngineHost.Reset: no request is open. </summary>
        internal static void ResetHost()
        {
            UI = new UI();
            Sharing = new Sharing();
            MediaLibrary = new MediaLibrary();
        }
    }

    public class UI
    {
        public class AlertDialog { public string Title, Message; public string[] Buttons; }

        private Action<string> _onClosed;

        public AlertDialog OpenDialog { get; private set; }

        public void ShowAlertDialogWithMultipleButtons(string title, string message, string[] buttons, Action<string> onCompletion)
        {
            OpenDialog = new AlertDialog { Title = title, Message = message, Buttons = buttons };
            _onClosed = onCompletion;
        }

        /// <summary> Places an iPad popover; nothing to do here. </summary>
        public void SetPopoverPointAtLastTouchPosition() { }

        public void Answer(string buttonText)
        {
            var callback = _onClosed;
            OpenDialog = null;
            _onClosed = null;
            if (callback != null) callback(buttonText);
        }
    }

    public class Sharing
    {
        private Action<eShareResult> _onClosed;

        public ShareSheet OpenSheet { get; private set; }

        public void ShowView(ShareSheet sheet, Action<eShareResult> onCompletion)
        {
            OpenSheet = sheet;
            _onClosed = onCompletion;
        }

        public void Close(eShareResult result)
        {
            var callback = _onClosed;
            OpenSheet = null;
            _onClosed = null;
            if (callback != null) callback(result);
        }
    }

    public class MediaLibrary
    {
        private Action<ePickImageFinishReason, Texture2D> _onPicked;

        public bool AllowsImageEditing { get; private set; }
        public eImageSource? PendingPick { get; private set; }

        public void SetAllowsImageEditing(bool allow) { AllowsImageEditing = allow; }

        /// <summary> The host's texture is passed on as it is (scaleFactor is not applied). </summary>
        public void PickImage(eImageSource source, float scaleFactor, Action<ePickImageFinishReason, Texture2D> onCompletion)
        {
            PendingPick = source;
            _onPicked = onCompletion;
        }

        public void FinishPick(ePickImageFinishReason reason, Texture2D image)
        {
            var callback = _onPicked;
            PendingPick = null;
            _onPicked = null;
            if (callback != null) callback(reason, image);
        }
    }

    public class ShareSheet
    {
        public string URL, Text;
        public eShareOptions[] ExcludedShareOptions;

        /// <summary> Stand-in member: the image given to AttachImage. </summary>
        public Texture2D AttachedImage { get; private set; }

        public void AttachImage(Texture2D image) { AttachedImage = image; }
    }
}

namespace VoxelBusters.NativePlugins.Demo
{
    /// <summary> Base of the plug-in's demo screens for features that are switched off. </summary>
    public class NPDisabledFeatureDemo : MonoBehaviour { }
}
