/*
 * Counts every Update call and, each time half a second of real time has passed, turns that count
 * into a frames-per-second figure. PrintWindow draws only the last finished figure, so the display
 * changes twice a second and not on every frame.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Shows the frames per second, counted over half-second periods, red below 30, yellow below
    /// 60, green from 60.
    /// </summary>
    public class FPSWindow : BaseWindow
    {
        private const float FpsMeasurePeriod = 0.5f;

        private Vector2 size = new Vector2(120, 60);
        private int fpsAccumulator = 0;
        /// <summary>
        /// The real-time deadline that closes the current period. DoStart sets the first one, and
        /// each closed period moves it on by 0.5 s.
        /// </summary>
        private float fpsNextPeriod = 0;
        private int currentFps;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            fpsNextPeriod = Time.realtimeSinceStartup + FpsMeasurePeriod;
        }

        private void Update()
        {
            fpsAccumulator++;
            // realtimeSinceStartup ignores Time.timeScale, so pausing or slowing game time doesn't
            // stall the measurement.
            if (Time.realtimeSinceStartup > fpsNextPeriod)
            {
                // Example: 25 frames in one period give 25 / 0.5 = 50 FPS.
                currentFps = (int)(fpsAccumulator / FpsMeasurePeriod);
                fpsAccumulator = 0;
                // The deadline is moved from its old value, not from the current time, so the
                // periods stay on a fixed grid. After a 2 s stall, several following updates each
                // close a missed period with a count of 1, which shows 2 FPS until the deadline
                // catches up.
                fpsNextPeriod += FpsMeasurePeriod;
            }
        }

        protected override void PrintWindow()
        {
            GUI.contentColor = currentFps < 30 ? Color.red : currentFps < 60 ? Color.yellow : Color.green;
            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("{0} FPS", currentFps));
            GUILayout.EndHorizontal();
            // The colour is set back to white so that GUI drawn later isn't tinted.
            GUI.contentColor = Color.white;
        }
    }
}
