/*
 * Prints one line per fact every time the window is drawn. The operating system and processor
 * count come from .NET, and the screen size and graphics support come from Unity. Nothing is
 * cached, so each draw shows the current values.
 */
using System;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Shows the machine the simulator runs on: system, processors, screen and graphics support.
    /// </summary>
    public class SystemInfoWindow : BaseWindow
    {
        private Vector2 size = new Vector2(300, 150);

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            PrintLine(string.Format("System: {0}", Environment.OSVersion));
            PrintLine(string.Format("Processors: {0}", Environment.ProcessorCount));
            // Screen.width and Screen.height give the current window or screen size in pixels, not
            // the display's native resolution.
            PrintLine(string.Format("Screen: {0}x{1}", Screen.width, Screen.height));
            PrintLine(string.Format("Image effects: {0}", SystemInfo.supportsImageEffects));
            PrintLine(string.Format("Render textures: {0}", SystemInfo.supportsRenderTextures));
        }

        /// <summary>
        /// Each line sits in its own horizontal group, so the lines stack vertically.
        /// </summary>
        private void PrintLine(string text)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(text);
            GUILayout.EndHorizontal();
        }
    }
}
