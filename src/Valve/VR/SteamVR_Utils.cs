using System;
using UnityEngine;

namespace Valve.VR
{
	public struct CameraVideoStreamFrameHeader_t
	{
		public EVRTrackedCameraFrameType eFrameType;

		/// <summary>
		/// A tightly packed frame holds nWidth * nHeight * nBytesPerPixel bytes, for example 640 x
		/// 480 x 3 = 921600.
		/// </summary>
		public uint nWidth;
		public uint nHeight;
		public uint nBytesPerPixel;
		public uint nFrameSequence;

		public TrackedDevicePose_t standingTrackedDevicePose;
	}

	public struct AppOverrideKeys_t
	{
		public IntPtr pchKey;
		public IntPtr pchValue;
	}

	public enum EGamepadTextInputMode
	{
		k_EGamepadTextInputModeNormal = 0,
		k_EGamepadTextInputModePassword = 1,
		k_EGamepadTextInputModeSubmit = 2
	}

	public enum EGamepadTextInputLineMode
	{
		k_EGamepadTextInputLineModeSingleLine = 0,
		k_EGamepadTextInputLineModeMultipleLines = 1
	}

	public enum EColorSpace
	{
		Auto = 0,
		Gamma = 1,
		Linear = 2,
	}

	public struct DistortionCoordinates_t
	{
		public float rfRed0;
		public float rfRed1;
		public float rfGreen0;
		public float rfGreen1;
		public float rfBlue0;
		public float rfBlue1;
	}

	public enum EChaperoneConfigFile
	{
		/// <summary>
		/// Starts at 1, so 0 is not a valid config file.
		/// </summary>
		Live = 1,
		Temp = 2,
	}

	public enum EChaperoneImportFlags
	{
		/// <summary>
		/// A single-bit flag value, so other flags, if added, would use other bits.
		/// </summary>
		EChaperoneImport_BoundsOnly = 0x0001
	}

	public enum ECollisionBoundsStyle
	{
		COLLISION_BOUNDS_STYLE_BEGINNER = 0,         // Walls at about 3/4m from your space center front and back. No safe bounds drawn.
		COLLISION_BOUNDS_STYLE_INTERMEDIATE = 1,     // A 1.5m x 1.5m space with no room scale and no safe bounds.
		COLLISION_BOUNDS_STYLE_SQUARES = 2,          // 24 inch x 24 inch chaperone tiles.
		COLLISION_BOUNDS_STYLE_ADVANCED = 3,         // Full outline with sensitive boundaries.
		COLLISION_BOUNDS_STYLE_NONE = 4,             // same as None. No collision bounds will be shown for any tracked device. You use your own solution.
		/// <summary>
		/// COUNT is the number of styles, not a style.
		/// </summary>
		COLLISION_BOUNDS_STYLE_COUNT = 5
	}
}
