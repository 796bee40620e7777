// Stand-in for the VR runtime's interop types (Valve.VR) that the project's own Valve.VR structs name as
// field types. Nothing reads their content, so they are declared without members.
namespace Valve.VR
{
    public enum EVRTrackedCameraFrameType
    {
    }

    public enum ETrackedDeviceProperty
    {
    }

    public enum EVROverlayIntersectionMaskPrimitiveType
    {
    }

    public struct TrackedDevicePose_t
    {
    }

    public struct VREvent_Data_t
    {
    }

    public struct IntersectionMaskRectangle_t
    {
    }

    public struct IntersectionMaskCircle_t
    {
    }

    public struct HmdVector2_t
    {
    }

    public struct HmdVector3_t
    {
    }
}
