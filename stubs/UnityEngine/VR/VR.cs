// Stand-in for Unity's UnityEngine.VR (VRDevice, VRStats): no headset is present, so no frame statistics
// are available.
namespace UnityEngine.VR
{
    public static class VRDevice
    {
        public static bool isPresent => false;
        public static string model => "";
    }

    public static class VRStats
    {
        public static bool TryGetDroppedFrameCount(out int droppedFrameCount)
        {
            droppedFrameCount = 0;
            return false;
        }

        public static bool TryGetFramePresentCount(out int framePresentCount)
        {
            framePresentCount = 0;
            return false;
        }

        public static bool TryGetGPUTimeLastFrame(out float gpuTimeLastFrame)
        {
            gpuTimeLastFrame = 0f;
            return false;
        }
    }
}
