/*
 * Shows a frame-rate counter in a UI Text and colours it by speed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FENVENIA.PerformanceDebugger.VR.Windows
{
    public class FPSWindow : MonoBehaviour
    {
        const float fpsMeasurePeriod = 0.1f;
        int fpsAccumulator = 0;
        float fpsNextPeriod = 0;
        int currentFps;

        public Text text;

        void Start()
        {
            fpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
        }

        void Update()
        {
            // Every frame is counted. Each 0.1 s of unscaled real time, the count is turned into
            // frames per second.
            fpsAccumulator++;
            if (Time.realtimeSinceStartup > fpsNextPeriod)
            {
                Calculate();
            }
            PrintWindow();
        }

        void Calculate()
        {
            // For example, 7 frames in one period gives 7 / 0.1 = 70 FPS, which shows yellow.
            currentFps = (int)(fpsAccumulator / fpsMeasurePeriod);
            fpsAccumulator = 0;
            // The deadline advances by one fixed step rather than being reset from the current
            // time.
            fpsNextPeriod += fpsMeasurePeriod;
        }

        protected void PrintWindow()
        {
            string text = string.Format(" {0} FPS \n", currentFps);
            this.text.text = text;
            this.text.color = GetColor();
        }

        Color GetColor()
        {
            // Below 60 is red, 60 to 74 is yellow, and 75 or more is green.
            if (currentFps < 60f)
                return Color.red;
            else if (currentFps < 75f)
                return Color.yellow;
            return Color.green;
        }
    }
}
