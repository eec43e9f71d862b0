namespace NatCamU.Core
{
	#region Enums

	/// <summary>
	/// Flash mode to use when capturing a photo
	/// </summary>
	[NatCamU.Docs.Doc("FlashMode")]
	public enum FlashMode : byte
	{

		/// <summary>
		/// Flash will not fire
		/// </summary>
		[NatCamU.Docs.Doc("FlashOff")]
		Off,

		/// <summary>
		/// Flash will always fire
		/// </summary>
		[NatCamU.Docs.Doc("FlashOn")]
		On,

		/// <summary>
		/// Flash will fire automatically in low light or backlight scenes
		/// </summary>
		[NatCamU.Docs.Doc("FlashAuto")]
		Auto
	}

	/// <summary>
	/// Focus mode
	/// </summary>
	[NatCamU.Docs.Doc("FocusMode")]
	[System.Flags]
	public enum FocusMode : byte
	{

		/// <summary>
		/// Focus is locked at infinity
		/// </summary>
		[NatCamU.Docs.Doc("FocusOff")]
		Off = 0,

		/// <summary>
		/// Focus on tap
		/// </summary>
		[NatCamU.Docs.Doc("TapToFocus")]
		TapToFocus = 1,

		/// <summary>
		/// Continuous auto focus
		/// </summary>
		[NatCamU.Docs.Doc("AutoFocus")]
		AutoFocus = 1 << 1
	}

	/// <summary>
	/// Exposure mode
	/// </summary>
	[NatCamU.Docs.Doc("ExposureMode")]
	public enum ExposureMode : byte
	{

		/// <summary>
		/// Automatically select exposure bias
		/// </summary>
		[NatCamU.Docs.Doc("AutoExpose")]
		AutoExpose,

		/// <summary>
		/// Exposure compensation locked
		/// </summary>
		[NatCamU.Docs.Doc("Locked")]
		Locked
	}

	#endregion

	#region Delegates

	/// <summary>
	/// Callback that is invoked when a photo has finished capturing
	/// </summary>
	[NatCamU.Docs.Doc("PhotoCallback")]
	public delegate void PhotoCallback(UnityEngine.Texture2D photo);

	/// <summary>
	/// Callback that is invoked when a preview has started or received the frame
	/// </summary>
	[NatCamU.Docs.Doc("PreviewCallback")]
	public delegate void PreviewCallback();

	#endregion
}
