/*
 * Inspector window for every camera captured at load time, with a foldout per camera. The foldout
 * exposes enabled, target display, stereo eyes, HDR, occlusion culling and field of view, which
 * apply immediately, and clip planes and an experimental perspective matrix, which apply only on
 * "Set". Values typed for "Set" live in per-camera arrays and text slots that ReloadCameras
 * creates, so it must run, as DoStart does, before PrintWindow. Two side windows, layers and
 * post-processing, are added at start, and each can follow at most one camera at a time. DoOnGUI
 * shows each side window only while it has a camera.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class CamerasWindow : BaseWindow
    {
        private Vector2 size = new Vector2(400, 250);
        
        /// <summary>
        /// Every array below is indexed like this snapshot and is rebuilt together with it in
        /// ReloadCameras.
        /// </summary>
        private Camera[] allCameras;
        private bool[] camerasFoldouts;

        /// <summary>
        /// Staged clip planes, applied to the camera only when the first "Set" button is pressed.
        /// </summary>
        private float[] nearClipPlane;
        private float[] farClipPlane;
        /// <summary>
        /// Staged inputs for Matrix4x4.Perspective, applied only by the second "Set" button.
        /// </summary>
        private float[] expNearClipPlane;
        private float[] expFarClipPlane;
        private float[] expFov;
        private float[] expAspect;

        /// <summary>
        /// Text typed in the six number fields of each camera, at index * 6 + field.
        /// </summary>
        private string[] fieldTexts;

        private Vector2 scrollPosition = Vector2.zero;

        /// <summary>
        /// Camera whose layers panel is open, or null when the panel is closed; cameraProfileInUse
        /// does the same for post-processing.
        /// </summary>
        private Camera cameraLayersInUse;
        private Camera cameraProfileInUse;
        private LayersWindow layersWindow;
        private PostProcessingWindow postProcessingWindow;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            layersWindow = gameObject.AddComponent<LayersWindow>();
            postProcessingWindow = gameObject.AddComponent<PostProcessingWindow>();
            ReloadCameras();
        }

        protected override void DoOnGUI()
        {
            // The two side windows are independent, so both can be open at once with separate
            // window ids, offset by 101 and 102.
            if (cameraLayersInUse == null && cameraProfileInUse == null)
            {
                return;
            }    
            
            // Unity's implicit bool is false for a null or destroyed camera, so that side window
            // is not drawn.
            if (cameraLayersInUse)
            {
                layersWindow.Show(windowPosition, windowIndex + 101);
            }

            if (cameraProfileInUse)
            {
                postProcessingWindow.Show(windowPosition, windowIndex + 102);
            }
        }

        protected override void PrintWindow()
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            for (int index = 0; index < allCameras.Length; index++)
            {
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
            
            // Collapsed rows close their horizontal group before returning, because a Begin
            // without its End breaks GUILayout's layout pass.
            if (!camerasFoldouts[index])
            {
                GUILayout.EndHorizontal();
                return;
            }
            
            if (GUILayout.Button("Layers " + (IsThisCameraLayersOpen(index) ? "<<" : ">>")))
            {
                SwapCamera(index);
            }
            
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            allCameras[index].enabled = GUILayout.Toggle(allCameras[index].enabled, "Enabled");
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Display: " + allCameras[index].targetDisplay);
            // The float slider is truncated to int, so 3.9 becomes display 3. The top value 7 is
            // only reached at the far end.
            allCameras[index].targetDisplay = (int)GUILayout.HorizontalSlider(allCameras[index].targetDisplay, 0, 7);
            GUILayout.Label("Eyes: " + allCameras[index].stereoTargetEye);
            if (GUILayout.Button("Change Eyes"))
            {
                // Switches only between Both and None, so a camera set to Left or Right goes to
                // Both on the first click.
                allCameras[index].stereoTargetEye = allCameras[index].stereoTargetEye == StereoTargetEyeMask.Both ? StereoTargetEyeMask.None : StereoTargetEyeMask.Both;
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            allCameras[index].allowHDR = GUILayout.Toggle(allCameras[index].allowHDR, "HDR");
            allCameras[index].useOcclusionCulling = GUILayout.Toggle(allCameras[index].useOcclusionCulling, "Occlusion Culling");
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Field of View: {0:0.00}", allCameras[index].fieldOfView));
            // The slider keeps the field of view between 1 and 179 degrees.
            allCameras[index].fieldOfView = GUILayout.HorizontalSlider(allCameras[index].fieldOfView, 1, 179);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("ClipPlanes: Near: {0} Far: {1}", allCameras[index].nearClipPlane, allCameras[index].farClipPlane));
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Near: ");
            // Each camera owns six text slots: +0 near, +1 far, +2 experimental near, +3
            // experimental far, +4 fov, +5 aspect; camera 2's aspect, for example, is slot 17.
            nearClipPlane[index] = FloatField(index * 6, nearClipPlane[index]);
            GUILayout.Label("Far: ");
            farClipPlane[index] = FloatField(index * 6 + 1, farClipPlane[index]);
            if (GUILayout.Button("Set", GUILayout.Width(30)))
            {
                allCameras[index].nearClipPlane = nearClipPlane[index];
                allCameras[index].farClipPlane = farClipPlane[index];
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Render to Texture: {0}", allCameras[index].targetTexture != null));
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Experimental");
            // This label shows the camera's live clip planes, not the experimental values typed
            // below.
            GUILayout.Label(string.Format("ClipPlanes: Near: {0} Far: {1}", allCameras[index].nearClipPlane, allCameras[index].farClipPlane));
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Near: ");
            expNearClipPlane[index] = FloatField(index * 6 + 2, expNearClipPlane[index]);
            GUILayout.Label("Far: ");
            expFarClipPlane[index] = FloatField(index * 6 + 3, expFarClipPlane[index]);
            GUILayout.Label("Fov: ");
            expFov[index] = FloatField(index * 6 + 4, expFov[index]);
            GUILayout.Label("Aspect: ");
            expAspect[index] = FloatField(index * 6 + 5, expAspect[index]);
            if (GUILayout.Button("Set", GUILayout.Width(30)))
            {
                // Assigning projectionMatrix makes Unity stop deriving projection from fieldOfView
                // and the clip planes until ResetProjectionMatrix is called, so later slider or
                // clip "Set" changes no longer affect rendering.
                allCameras[index].projectionMatrix = Matrix4x4.Perspective(expFov[index], expAspect[index], expNearClipPlane[index], expFarClipPlane[index]);
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Post-Process Profile " + (IsThisCameraProfileOpen(index) ? "<<" : ">>")))
            {
                SwapPostProcessingCamera(index);
            }
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Keeps the typed text between GUI passes, so a half-typed entry such as "0." is not
        /// overwritten by the float each frame; the result comes from ParseFloat on that text,
        /// given current as well.
        /// </summary>
        private float FloatField(int slot, float current)
        {
            if (fieldTexts[slot] == null)
            {
                // A slot is null only on its first draw after a reload, so the text is seeded once
                // from the staged value.
                fieldTexts[slot] = current.ToString();
            }
            fieldTexts[slot] = GUILayout.TextArea(fieldTexts[slot]);
            return ParseFloat(fieldTexts[slot], current);
        }

        private void ReloadCameras()
        {
            // The side windows are closed first so they don't stay tied to cameras from the old
            // snapshot.
            CloseLayersWindow();
            ClosePostProcessingWindow();
            allCameras = Camera.allCameras;
            camerasFoldouts = new bool[allCameras.Length];
            nearClipPlane = new float[allCameras.Length];
            farClipPlane = new float[allCameras.Length];
            expNearClipPlane = new float[allCameras.Length];
            expFarClipPlane = new float[allCameras.Length];
            expFov = new float[allCameras.Length];
            expAspect = new float[allCameras.Length];
            // Six text slots per camera, all null, so every field seeds itself again from the new
            // values.
            fieldTexts = new string[allCameras.Length * 6];

            for (int index = 0; index < camerasFoldouts.Length; index++)
            {
                camerasFoldouts[index] = false;
                // Staged values start at the camera's current settings, so pressing "Set" without
                // editing leaves the clip planes unchanged.
                nearClipPlane[index] = allCameras[index].nearClipPlane;
                farClipPlane[index] = allCameras[index].farClipPlane;

                expNearClipPlane[index] = allCameras[index].nearClipPlane;
                expFarClipPlane[index] = allCameras[index].farClipPlane;
                expFov[index] = allCameras[index].fieldOfView;
                // The camera's current aspect seeds the experimental matrix, so a "Set" with
                // untouched fields rebuilds the projection from the live fov, aspect and clip
                // planes.
                expAspect[index] = allCameras[index].aspect;
            }
        }

        private bool IsThisCameraLayersOpen(int index)
        {
            return allCameras[index] == cameraLayersInUse;
        }
        
        private bool IsThisCameraProfileOpen(int index)
        {
            return allCameras[index] == cameraProfileInUse;
        }

        private string BuildCameraName(int index)
        {
            var parent = allCameras[index].gameObject.transform.parent;
            return string.Format("{0}.{1}", parent != null ? parent.name : string.Empty, allCameras[index].name);
        }

        /// <summary>
        /// Pressing the button on the open camera closes the panel, and pressing it on another
        /// camera moves the panel to that camera.
        /// </summary>
        private void SwapCamera(int index)
        {
            if (IsThisCameraLayersOpen(index))
            {
                CloseLayersWindow();
                return;
            }

            cameraLayersInUse = allCameras[index];
            layersWindow.SetCamera(cameraLayersInUse);
        }
        
        private void SwapPostProcessingCamera(int index)
        {
            if (IsThisCameraProfileOpen(index))
            {
                ClosePostProcessingWindow();
                return;
            }
            
            cameraProfileInUse = allCameras[index];
            postProcessingWindow.SetCamera(cameraProfileInUse);
        }
        
        private void CloseLayersWindow()
        {
            cameraLayersInUse = null;
            // The field and the side window are cleared together, so DoOnGUI and the side window
            // agree that no camera is selected.
            layersWindow.SetCamera(null);
        }
        
        private void ClosePostProcessingWindow()
        {
            cameraProfileInUse = null;
            postProcessingWindow.SetCamera(null);
        }
        
        private void OnDestroy()
        {
            // The side windows are components on the same GameObject and are not removed here;
            // only this window's references are dropped.
            allCameras = null;
            camerasFoldouts = null;
            nearClipPlane = null;
            farClipPlane = null;

            cameraLayersInUse = null;
            cameraProfileInUse = null;
        }
    }
}
