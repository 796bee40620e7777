/*
 * Shows VR runtime statistics on a UI Text every frame: it reads the GPU time of the last frame,
 * the presented frame count and the dropped frame count from VRStats, then writes them out as
 * three lines.
 */
using UnityEngine.VR;
using UnityEngine.UI;

namespace FENVENIA.PerformanceDebugger.VR.Windows
{
    public class VrStatsWindow : UnityEngine.MonoBehaviour
    {
        public Text text;
        private void Update()
        {
            PrintWindow();
        }

        protected void PrintWindow()
        {
            int droppedFrameCount = 0, framePresentedCount = 0;
            float gpuTimeLastFrame = 0.0f;

            VRStats.TryGetDroppedFrameCount(out droppedFrameCount);
            VRStats.TryGetFramePresentCount(out framePresentedCount);
            VRStats.TryGetGPUTimeLastFrame(out gpuTimeLastFrame);

            // Each value comes before its label on its own line, and each line starts with a
            // space.
            string statsLine = string.Format(
                " {0} GPU Last Frame \n {1} Frame Count \n {2} Dropped Count \n",
                gpuTimeLastFrame, framePresentedCount, droppedFrameCount);

            text.text = statsLine;
        }
    }
}
