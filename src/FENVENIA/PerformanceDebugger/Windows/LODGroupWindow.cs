/*
 * Lists the LODGroups found in the scene, each with a foldout whose sliders edit that group's LOD
 * transition heights live, and offers a side window that applies one set of heights to every group
 * whose name contains a filter string. groups and groupFoldouts are parallel arrays that
 * ReloadLods rebuilds together, at start and on request. DoOnGUI draws the side window while
 * showMultiple is set. That window edits tempLods, an array of the first group's LODs taken when
 * it opens, and Apply pushes that array to the matching groups.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FENVENIA.PerformanceDebugger.FileManagers;

namespace FENVENIA.PerformanceDebugger.Windows {
    public class LODGroupWindow : BaseWindow {
        private Vector2 size = new Vector2(300, 250);
        private Vector2 scrollPosition = Vector2.zero;

        /// <summary>
        /// Snapshot from the last reload; groups created afterwards appear only after Reload
        /// LodGroups is pressed.
        /// </summary>
        private LODGroup[] groups;
        /// <summary>
        /// Same length and order as groups; true means that group is expanded.
        /// </summary>
        private bool[] groupFoldouts;

        private bool showMultiple = false;
        private Rect multipleRect;

        private string objectToSet = string.Empty;
        private LOD[] tempLods;

        /// <summary>
        /// Count of groups changed by the last Apply, shown in the side window.
        /// </summary>
        private int nSetted = 0;

        public LODGroupWindow() {

        }

        protected override Vector2 WindowSize() {
            return size;
        }

        protected override void DoStart() {
            ReloadLods();
        }

        protected override void PrintWindow() {
            if (GUILayout.Button("Apply to Multiple " + (showMultiple ? "<<" : ">>"))) {
                SwapMultiple();
            }
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            for (int i = 0; i < groups.Length; i++) {
                PrintLod(i);
            }
            GUILayout.EndScrollView();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Reload LodGroups")) {
                ReloadLods();
            }
            GUILayout.EndHorizontal();
        }

        protected override void DoOnGUI() {
            if (!showMultiple) {
                return;
            }

            // Places the side window against the right edge of the main window at the same size,
            // recomputed on each call so it follows the main window.
            multipleRect = new Rect(windowPosition.x + windowPosition.width, windowPosition.y, windowPosition.width, windowPosition.height);
            // Offsetting the id by 101 keeps it distinct from the main window's id.
            multipleRect = GUI.Window(windowIndex + 101, multipleRect, PrintMultiple, "Multiple LOD ");
        }

        private void PrintLod(int index) {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(groupFoldouts[index] ? "▼" : "▶", GUILayout.Width(25))) {
                groupFoldouts[index] = !groupFoldouts[index];
            }
            GUILayout.Label(groups[index].name);
            GUILayout.EndHorizontal();

            if (!groupFoldouts[index]) {
                return;
            }

            // LOD is a struct, so slider edits land only in this array; writing it back on each
            // pass is what applies them to the group.
            LOD[] lods = groups[index].GetLODs();
            PrintLodGroup(lods);
            groups[index].SetLODs(lods);
        }

        private void PrintLodGroup(LOD[] lods) {
            for (int i = 0; i < lods.Length; i++) {
                GUILayout.BeginHorizontal();
                // Shows the height as a whole percentage, e.g. 0.25 prints as "LOD0: 025".
                GUILayout.Label(string.Format("LOD{0}: {1:000}", i, lods[i].screenRelativeTransitionHeight * 100));
                lods[i].screenRelativeTransitionHeight = GUILayout.HorizontalSlider(lods[i].screenRelativeTransitionHeight, 0f, 1f);
                GUILayout.EndHorizontal();
            }
        }

        private void ReloadLods() {
            groups = FindObjectsOfType<LODGroup>();
            groupFoldouts = new bool[groups.Length];
            for (int i = 0; i < groups.Length; i++) {
                groupFoldouts[i] = false;
            }
        }

        private void SwapMultiple() {
            if (showMultiple) {
                HideMultiple();
                return;
            }

            ShowMultiple();
        }

        private void ShowMultiple() {
            showMultiple = true;
            // Uses the first group's LODs as the starting template, or no LODs when there are no
            // groups.
            tempLods = groups.Length > 0 ? groups[0].GetLODs() : new LOD[0];
        }

        private void HideMultiple() {
            showMultiple = false;
            tempLods = null;
        }

        private void PrintMultiple(int id) {
            GUILayout.BeginHorizontal();
            objectToSet = GUILayout.TextArea(objectToSet);
            GUILayout.EndHorizontal();
            PrintLodGroup(tempLods);

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Apply")) {
                ApplyLodToAll();
            }
            GUILayout.Label(string.Format("Setted To: {0}", nSetted));
            GUILayout.EndHorizontal();
        }

        private void ApplyLodToAll() {
            // Substring match on the object name; an empty filter matches every group.
            List<LODGroup> allGroups = groups.Where(g => g.name.Contains(objectToSet)).ToList();

            foreach (LODGroup group in allGroups) {
                // Every match receives the same tempLods array.
                group.SetLODs(tempLods);
            }

            nSetted = allGroups.Count;
        }

        /// <summary>
        /// Saves the group list as it stands, including any heights edited in this window.
        /// </summary>
        public override void DoSave(string fileName) {
            LODGroupFileManager.Write(fileName, groups);
        }
    }
}
