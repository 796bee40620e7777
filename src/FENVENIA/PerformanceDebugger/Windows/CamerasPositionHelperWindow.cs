/*
 * Side window that collects the cameras picked for export, keyed by target display, and writes
 * their local placement to a numbered file. The owning window calls AddCamera when a camera is
 * chosen and calls Show on every GUI pass. Show docks this window to the right of the parent rect
 * at the parent's height and draws it through GUI.Window. Export finds the first unused file name
 * under the project's Temp folder, writes one semicolon-separated line per camera and reports the
 * chosen number in the feedback label. Any change made after an export sets the label back to a
 * reminder.
 */
using System.Collections.Generic;
using System.IO;
using FENVENIA.PerformanceDebugger.Helpers;
using TellaDor;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class CamerasPositionHelperWindow : MonoBehaviour
    {
        private Rect windowPosition;
        private Vector2 scrollPosition;
        /// <summary>
        /// Fixed width of the docked window; its height follows the parent.
        /// </summary>
        private float xSize = 200;
        private string feedbackText = string.Empty;
        
        /// <summary>
        /// Keyed by targetDisplay, so adding a second camera for the same display replaces the
        /// first one.
        /// </summary>
        private Dictionary<int, Camera> cameras = new Dictionary<int, Camera>();

        public void AddCamera(Camera camera)
        {
            cameras[camera.targetDisplay] = camera;
            feedbackText = "Modified, should export!";
        }

        public void Show(Rect parentRect, int windowIndex)
        {
            // For example, a parent at x 10 with width 400 gives this window x 410 and width 200,
            // on the same row.
            windowPosition = new Rect(parentRect.x + parentRect.width, parentRect.y, xSize, parentRect.height);
            windowPosition = GUI.Window(windowIndex, windowPosition, PrintWindow, "Cameras to Export");
        }
        
        private void PrintWindow(int id)
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            foreach (var camera in cameras.Values)
            {
                GUILayout.Label(string.Format("Display{0} - {1}", camera.targetDisplay, camera.name));
            }
            GUILayout.EndScrollView();

            GUILayout.BeginHorizontal();
            GUILayout.Label(feedbackText);
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Export"))
            {
                Export();
            }
            GUILayout.EndHorizontal();
        }

        private void Export()
        {
            var index = 0;

            // Application.dataPath is the Assets folder, so "/.." puts the file in the project's
            // Temp folder.
            var file = Application.dataPath + "/../Temp/CamerasConfig";
            // Probes CamerasConfig0.csv, CamerasConfig1.csv and so on; if 0 and 1 already exist,
            // index ends at 2.
            while (File.Exists((file + index).AddExtension("csv")))
            {
                index++;
            }

            file = (file + index).AddExtension("csv");
            
            using (TextWriter writer = new StreamWriter(file))
            {
                foreach (var key in cameras.Keys)
                {
                    var localPosition = cameras[key].transform.localPosition;
                    var localRotation = cameras[key].transform.localEulerAngles;
                    // Each line reads display;fov;pos x;pos y;pos z;rot x;rot y;rot z, with
                    // position and Euler rotation local to the camera's parent.
                    writer.WriteLine("{0};{1};{2};{3};{4};{5};{6};{7}", key, cameras[key].fov, localPosition.x, localPosition.y, localPosition.z, localRotation.x, localRotation.y, localRotation.z);
                }
            }

            feedbackText = "CamerasConfig" + index + " Exported";
        }

        private void OnDestroy()
        {
            cameras.Clear();
            cameras = null;
        }
    }
}
