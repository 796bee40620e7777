/*
 * Window that lists the cameras captured at load time and lets each one's field of view, local
 * position and local rotation be edited live. Each row has a foldout, and its edits are written
 * straight back to the camera on every GUI pass. "Use to Export" hands the camera to a
 * CamerasPositionHelperWindow that DoStart adds to the same GameObject. DoOnGUI then draws that
 * helper beside this window. The camera list is a snapshot, and "Reload Cameras" replaces it and
 * closes every foldout.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class CamerasPositionWindow : BaseWindow
    {
        private Vector2 size = new Vector2(400, 250);

        private Camera[] allCameras;
        /// <summary>
        /// Parallel to allCameras; both arrays get the same length in ReloadCameras.
        /// </summary>
        private bool[] camerasFoldouts;
        
        private Vector2 scrollPosition = Vector2.zero;
        
        private CamerasPositionHelperWindow helperWindow;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            helperWindow = gameObject.AddComponent<CamerasPositionHelperWindow>();
            ReloadCameras();
        }

        protected override void DoOnGUI()
        {
            // The 200 offset gives the helper a GUI.Window id that differs from this window's own
            // id.
            helperWindow.Show(windowPosition, windowIndex + 200);
        }
        
        protected override void PrintWindow()
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            for (int index = 0; index < allCameras.Length; index++)
            {
                // The snapshot can hold cameras destroyed since loading; Unity's == null is true
                // for those, so they are skipped.
                if (allCameras[index] != null)
                {
                    PrintCamera(index);
                }
            }
            GUILayout.EndScrollView();
            
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Reload Cameras"))
            {
                ReloadCameras();
            }
            GUILayout.EndHorizontal();
        }

        private void PrintCamera(int index)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(camerasFoldouts[index] ? "▼" : "▶", GUILayout.Width(25)))
            {
                camerasFoldouts[index] = !camerasFoldouts[index];
            }

            GUILayout.Label(BuildCameraName(index));
            if (GUILayout.Button("Use to Export"))
            {
                helperWindow.AddCamera(allCameras[index]);
            }
            GUILayout.EndHorizontal();
            
            // The header row with the export button is always drawn, and the editors only appear
            // for expanded cameras.
            if (!camerasFoldouts[index])
            {
                return;
            }
            
            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Display: {0}", allCameras[index].targetDisplay));
            GUILayout.EndHorizontal();

            allCameras[index].fieldOfView = PrintFloat("Field of View", allCameras[index].fieldOfView, 0.5f, true);
            allCameras[index].transform.localPosition = PrintVector3("Position", allCameras[index].transform.localPosition, 0.1f);
            // Rotation is read back as localEulerAngles every pass, so a typed -10 shows up again
            // as 350.
            allCameras[index].transform.localRotation = Quaternion.Euler(PrintVector3("Rotation", allCameras[index].transform.localEulerAngles, 0.5f));
        }

        private void ReloadCameras()
        {
            // Camera.allCameras returns only enabled cameras, so disabled ones do not appear until
            // they are enabled and the list is reloaded.
            allCameras = Camera.allCameras;
            camerasFoldouts = new bool[allCameras.Length];
        }

        private string BuildCameraName(int index)
        {
            var parent = allCameras[index].gameObject.transform.parent;
            // For example, camera "Main" under parent "Rig" on display 1 gives "Rig.Main.D1", and
            // without a parent it gives ".Main.D1".
            return string.Format("{0}.{1}.D{2}", 
                parent != null ? parent.name : string.Empty,
                allCameras[index].name,
                allCameras[index].targetDisplay);
        }

        private void OnDestroy()
        {
            allCameras = null;
            camerasFoldouts = null;
        }
    }
}
