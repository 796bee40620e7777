using System;
using System.Runtime.InteropServices;

namespace Valve.VR
{
	/// <summary>
	/// Sequential layout keeps fields in declared order so each struct matches the native event
	/// payload byte for byte. Reordering or inserting a field shifts every field after it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_EditingCameraSurface_t
	{
		public UInt64 overlayHandle;
		public uint nVisualMode;
	}
	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_Ipd_t
	{
		/// <summary>
		/// The value is in meters, so 63 mm arrives as 0.063.
		/// </summary>
		public float ipdMeters;
	}
	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_Keyboard_t // data for keyboard events that were not handled by SteamVR
	{
		// These eight bytes contain up to seven bytes of utf-8 data (null terminated) that the keyboard sent
		public byte cNewInput0, cNewInput1, cNewInput2, cNewInput3, cNewInput4, cNewInput5, cNewInput6, cNewInput7;

		/// <summary>
		/// The eight byte fields fill offsets 0 to 7, so this value starts at offset 8.
		/// </summary>
		public UInt64 uUserValue;
	}
	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_MessageOverlay_t
	{
		public uint unVRMessageOverlayResponse;
	}
	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_Mouse_t
	{
		public float x, y;             // co-ords are in GL space, bottom left of the texture is 0,0
		public uint button;
	}
	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_Notification_t
	{
		public UInt64 ulUserValue;
		public uint notificationId;
	}
	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_Overlay_t
	{
		public UInt64 overlayHandle;
	}
	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_PerformanceTest_t   // when in VREvent_ProcessConnected mode determines the performance level of this process
	{
		public uint m_nFidelityLevel;
	}
	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_Process_t
	{
		public uint pid;
		public uint oldPid;
		/// <summary>
		/// I1 marshals this as one byte. Without it a bool marshals as a four-byte value and the
		/// struct size no longer matches.
		/// </summary>
		[MarshalAs(UnmanagedType.I1)] public bool bForced;
	}
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct VREvent_Property_t
	{
		public UInt64 container;
		public ETrackedDeviceProperty prop;
	}
	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_Reserved_t
	{
		/// <summary>
		/// Two 64-bit fields make this payload sixteen bytes wide.
		/// </summary>
		public UInt64 reserved0;
		public UInt64 reserved1;
	}
	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_ScreenshotProgress_t
	{
		public float progress;
	}
	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_Screenshot_t
	{
		public uint handle;
		public uint type;
	}
	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_Scroll_t // when in mouse input mode you can receive data from the scroll wheel
	{
		public float xdelta, ydelta;
		public uint repeatCount;
	}
	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_SeatedZeroPoseReset_t
	{
		/// <summary>
		/// This is a one-byte bool, as in VREvent_Process_t.
		/// </summary>
		[MarshalAs(UnmanagedType.I1)]
		public bool bResetBySystemMenu;
	}
	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_Status_t
	{
		public uint statusState; // EVRState enum
	}
	/// Used for all events that correspond to a control index or touchpad movement
	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_TouchPadMove_t // data for EventType.VREvent_TouchPadMove_t
	{
		// true if the users finger is detected on the touch pad
		[MarshalAs(UnmanagedType.I1)]
		public bool bFingerDown;

		// How long the finger has been down in seconds
		public float flSecondsFingerDown;

		// These values indicate the starting finger position (so you can do some basic swipe stuff)
		public float fValueXFirst, fValueYFirst;

		// This is the raw sampled coordinate without deadzoning
		public float fValueXRaw, fValueYRaw;
	};

	[StructLayout(LayoutKind.Sequential)]
	public struct VREvent_t
	{
		public uint eventType;	// EVREventType var

		/// <summary>
		/// Index of the tracked device the event concerns.
		/// </summary>
		public uint trackedDeviceIndex;

		public float eventAgeSeconds;

		// event data must be the end of the struct as its size is variable
		public VREvent_Data_t data;
	}
}
