/*
 * Declares OpenVR overlay interop types: enums for message overlay responses, overlay flags, the
 * input method and the transform kind, and value structs for intersection masks, ray tests and
 * their results, texture regions and Vulkan texture handles. The structs hold only fields. Those
 * without a layout attribute still get C#'s default sequential layout for structs, so reordering
 * fields changes their memory layout.
 */
using System;
using System.Runtime.InteropServices;

namespace Valve.VR
{
	public enum VRMessageOverlayResponse
	{
		ButtonPress_0 = 0,
		ButtonPress_1 = 1,
		ButtonPress_2 = 2,
		ButtonPress_3 = 3,
		CouldntFindSystemOverlay = 4,
		CouldntFindOrCreateClientOverlay = 5,
		ApplicationQuit = 6,
	}

	/// <summary>
	/// The values run 0 to 15, one apart, rather than as powers of two. OR-ing two of them gives
	/// another member's number: Curved | RGSS4X is 3, the value of NoDashboardTab.
	/// </summary>
	public enum VROverlayFlags
	{
		None = 0,
		Curved = 1,
		RGSS4X = 2,
		NoDashboardTab = 3,
		AcceptsGamepadEvents = 4,
		ShowGamepadFocus = 5,
		SendVRScrollEvents = 6,
		SendVRTouchpadEvents = 7,
		ShowTouchPadScrollWheel = 8,
		TransferOwnershipToInternalProcess = 9,
		SideBySide_Parallel = 10,
		SideBySide_Crossed = 11,
		Panorama = 12,
		StereoPanorama = 13,
		SortWithNonSceneOverlays = 14,
		VisibleInDashboard = 15,
	}

	public enum VROverlayInputMethod
	{
		None = 0,      // No input events will be generated automatically for this overlay
		Mouse = 1      // Tracked controllers will get mouse events automatically
	}

	/// <summary>
	/// Both fields start at offset 0 and share the same bytes, so writing one overwrites the other.
	/// VROverlayIntersectionMaskPrimitive_t pairs this union with m_nPrimitiveType to tell the two
	/// shapes apart.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct VROverlayIntersectionMaskPrimitive_Data_t
	{
		[FieldOffset(0)] public IntersectionMaskRectangle_t m_Rectangle;
		[FieldOffset(0)] public IntersectionMaskCircle_t m_Circle;
	}

	public struct VROverlayIntersectionMaskPrimitive_t
	{
		public EVROverlayIntersectionMaskPrimitiveType m_nPrimitiveType;
		public VROverlayIntersectionMaskPrimitive_Data_t m_Primitive;
	}

	public struct VROverlayIntersectionParams_t
	{
		public HmdVector3_t vSource;
		public HmdVector3_t vDirection;
		public ETrackingUniverseOrigin eOrigin;
	}

	public struct VROverlayIntersectionResults_t
	{
		public HmdVector3_t vPoint;
		public HmdVector3_t vNormal;
		public HmdVector2_t vUVs;
		public float fDistance;
	}

	public enum VROverlayTransformType
	{
		VROverlayTransform_Absolute = 0,
		VROverlayTransform_TrackedDeviceRelative = 1,
		VROverlayTransform_SystemOverlay = 2,
		VROverlayTransform_TrackedComponent = 3,
	}

	public struct VRTextureBounds_t
	{
		public float uMin, vMin;
		public float uMax, vMax;
	};

	/// <summary>
	/// m_nImage is a 64-bit ulong because Vulkan image handles are 64-bit on every platform.
	/// Device, physical device, instance and queue are IntPtr, whose size follows the process.
	/// </summary>
	public struct VRVulkanTextureData_t
	{    // Handle to allocated image (VkImage_T).
		public ulong m_nImage;

		// Pointer to VkDevice_T.
		public System.IntPtr m_pDevice;
		public System.IntPtr m_pPhysicalDevice;
		public System.IntPtr m_pInstance;

		// Pointer to VkQueue_T.
		public System.IntPtr m_pQueue;

		// Queue family index;
		public uint m_nQueueFamilyIndex;

		// Required struct members
		public uint m_nWidth, m_nHeight, m_nFormat, m_nSampleCount;
	}
}
