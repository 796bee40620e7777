/*
 * Shows the Unity profiler's memory counters in gigabytes and offers buttons to unload unused
 * assets, run a garbage collection, or do both in that order.
 */
using UnityEngine;
using UnityEngine.Profiling;

namespace FENVENIA.PerformanceDebugger.Windows {
    public class MemoryWindow : BaseWindow {
        private Vector2 size = new Vector2(300, 180);
        /// <summary>
        /// Scales byte counts to decimal gigabytes, e.g. 1,500,000,000 bytes prints as 1.50.
        /// </summary>
        private float toGB = 0.000000001f;

        public MemoryWindow() {
        }

        protected override Vector2 WindowSize() {
            return size;
        }

        protected override void PrintWindow() {
            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Unity Memory: {0:0.00}", Profiler.usedHeapSize * toGB));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Mono Heap: {0:0.00}", Profiler.GetMonoHeapSize() * toGB));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Total Allocated Memory: {0:0.00}", Profiler.GetTotalAllocatedMemory() * toGB));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Total Reserved: {0:0.00}", Profiler.GetTotalReservedMemory() * toGB));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Unused Reserved: {0:0.00}", Profiler.GetTotalUnusedReservedMemory() * toGB));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Remove Unused Assets")) {
                Resources.UnloadUnusedAssets();
            }
            if (GUILayout.Button("GC.Collect")) {
                System.GC.Collect();
            }
            // Unloads assets first, then collects, in one click.
            if (GUILayout.Button("Both")) {
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
            GUILayout.EndHorizontal();
        }
    }
}
