/*
 * On every draw, queries Unity's VR statistics and device state and prints them line by line. The
 * service's VR-mode line is added only when that optional service is injected. The device and
 * frame lines don't depend on the service, so they also show without it.
 */
using TellaDor.Services.VR;
using UnityEngine;
using UnityEngine.VR;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Shows the headset: whether one is present and its model, whether the platform runs in VR and
    /// with hand tracking, and the headset's frame statistics.
    /// </summary>
    public class VRWindow : BaseWindow
    {
        [InjectOptional]
        private IGlobalVRService vrService;

        private Vector2 size = new Vector2(250, 150);

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            // The booleans returned by the Try calls are not checked, so each line shows whatever
            // its out value holds, even when the statistic is unavailable.
            int droppedFrameCount, framePresentedCount;
            float gpuTimeLastFrame;
            VRStats.TryGetDroppedFrameCount(out droppedFrameCount);
            VRStats.TryGetFramePresentCount(out framePresentedCount);
            VRStats.TryGetGPUTimeLastFrame(out gpuTimeLastFrame);

            // isPresent and model are read directly from Unity's VRDevice, independently of the VR
            // service.
            PrintLine(string.Format("Headset: {0} {1}", VRDevice.isPresent, VRDevice.model));
            if (vrService != null)
            {
                PrintLine(string.Format("VR: {0} Leap Motion: {1}", vrService.IsVR(), vrService.UsesLeapMotion()));
            }
            // The GPU time is printed as a raw float, with no format or rounding.
            PrintLine(string.Format("GPU Last Frame: {0}", gpuTimeLastFrame));
            PrintLine(string.Format("Frame Count: {0}", framePresentedCount));
            PrintLine(string.Format("Dropped Count: {0}", droppedFrameCount));
        }

        private void PrintLine(string text)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(text);
            GUILayout.EndHorizontal();
        }
    }
}
