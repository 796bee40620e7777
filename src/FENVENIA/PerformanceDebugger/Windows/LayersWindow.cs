/*
 * Draws a side window for one camera, placed to the right of a parent rect, for toggling which
 * named layers the camera renders and editing its per-layer cull distances. SetCamera must be
 * called with a camera before Show, since drawing reads the camera's name, culling mask and cull
 * distances; passing null clears that state instead. Culling-mask toggles take effect at once.
 * Distance edits collect in the distances buffer and reach the camera only when Set Cull Distances
 * is pressed.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows {
    public class LayersWindow : MonoBehaviour {
        private Rect windowPosition;

        private float xSize = 200;

        private Camera layerCamera;

        private Vector2 scrollPosition;

        /// <summary>
        /// Pending cull distances, one per layer, seeded from the camera in SetCamera.
        /// </summary>
        private float[] distances;

        private bool showLayerDistances;

        private bool showLayer;

        public LayersWindow() {

        }

        public void SetCamera(Camera camera) {
            if (camera == null) {
                DestroyCamera();
                return;
            }

            layerCamera = camera;
            // A separate buffer, so edits in the window do not touch the camera until they are
            // applied.
            distances = new float[layerCamera.layerCullDistances.Length];
            for (int i = 0; i < layerCamera.layerCullDistances.Length; i++) {
                distances[i] = layerCamera.layerCullDistances[i];
            }
        }

        public void Show(Rect parentRect, int windowIndex) {
            // Same y and height as the parent, with a fixed width of xSize.
            windowPosition = new Rect(parentRect.x + parentRect.width, parentRect.y, xSize, parentRect.height);
            
            windowPosition = GUI.Window(windowIndex, windowPosition, PrintLayerWindow, "Layers " + layerCamera.name);
        }

        private void PrintLayerWindow(int id) {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);

            PrintLayers();
            PrintLayerCullDistances();

            GUILayout.EndScrollView();
        }

        private void PrintLayerCullDistances() {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(showLayerDistances ? "▼" : "▶", GUILayout.Width(25))) {
                showLayerDistances = !showLayerDistances;
            }
            GUILayout.Label("Layer Cull Distances");
            GUILayout.EndHorizontal();

            if (!showLayerDistances) {
                return;
            }

            for (int i = 0; i < distances.Length; i++) {
                // Layers without a name are skipped in both lists.
                if (string.IsNullOrEmpty(LayerMask.LayerToName(i))) {
                    continue;
                }

                GUILayout.BeginHorizontal();
                // The label shows the camera's current value and the text field the pending one,
                // so the two differ until applied.
                GUILayout.Label(string.Format("({0}): {1}", LayerMask.LayerToName(i), layerCamera.layerCullDistances[i]));
                float parsedDistance;
                // Text that fails to parse is dropped, and the field redraws from the stored value
                // on the next pass, so invalid input never reaches distances.
                if (System.Single.TryParse(GUILayout.TextArea(distances[i].ToString()), out parsedDistance)) {
                    distances[i] = parsedDistance;
                }
                GUILayout.EndHorizontal();
            }
            if (GUILayout.Button("Set Cull Distances")) {
                // Assigns the whole buffer, including entries for unnamed layers, which keep the
                // values copied in SetCamera.
                layerCamera.layerCullDistances = distances;
            }
        }

        private void PrintLayers() {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(showLayer ? "▼" : "▶", GUILayout.Width(25))) {
                showLayer = !showLayer;
            }
            GUILayout.Label("Layers");
            GUILayout.EndHorizontal();

            if (!showLayer) {
                return;
            }

            for (int i = 0; i < layerCamera.layerCullDistances.Length; i++) {
                if (string.IsNullOrEmpty(LayerMask.LayerToName(i))) {
                    continue;
                }

                GUILayout.BeginHorizontal();
                // The previous tint is saved and restored so only this button is green (rendered)
                // or red (culled).
                Color bgColor = GUI.backgroundColor;

                GUI.backgroundColor = CameraRendersLayer(i) ? Color.green : Color.red;
                if (GUILayout.Button(LayerMask.LayerToName(i))) {
                    SwapCameraLayer(i);
                }

                GUI.backgroundColor = bgColor;
                GUILayout.EndHorizontal();
            }
        }

        private bool CameraRendersLayer(int layer) {
            // For example, layer 3 tests bit mask 8; layer 31's bit is the sign bit.
            return (layerCamera.cullingMask & (1 << layer)) != 0;
        }

        private void SwapCameraLayer(int layer) {
            if (CameraRendersLayer(layer)) {
                SwitchOffLayer(layer);
            } else {
                SwitchOnLayer(layer);
            }
        }

        private void SwitchOnLayer(int layer) {
            // For example, layer 3 sets bit 8 in the mask.
            layerCamera.cullingMask |= (1 << layer);
        }

        private void SwitchOffLayer(int layer) {
            // Clears the same bit, e.g. layer 3 masks with ~8.
            layerCamera.cullingMask &= ~(1 << layer);
        }

        private void OnDestroy() {
            DestroyCamera();
        }

        /// <summary>
        /// Drops the references only; the camera object itself is not destroyed.
        /// </summary>
        private void DestroyCamera() {
            distances = null;
            layerCamera = null;
        }
    }
}
