/*
 * Collects every shared material slot of the renderers found in the scene, groups the slots by
 * shader name and keeps the counts in a list sorted by use. PrintWindow draws that stored list in
 * a scroll view. The list changes only when the window starts or when Refresh is pressed, so
 * shaders loaded later don't appear until then.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Lists the shaders of the scene's renderers with the number of materials using each, most used
    /// first; Refresh gathers them again.
    /// </summary>
    public class ShadersWindow : BaseWindow
    {
        private Vector2 size = new Vector2(300, 250);
        private Vector2 scrollPosition = Vector2.zero;
        /// <summary>
        /// The list PrintWindow reads on every draw. Refresh replaces it as a whole and never edits
        /// it in place.
        /// </summary>
        private List<KeyValuePair<string, int>> shaders = new List<KeyValuePair<string, int>>();

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            Refresh();
        }

        private void Refresh()
        {
            // This counts material slots, not distinct materials: one material used on three
            // renderers counts three times for its shader. Shaders that share a name fall into one
            // group. FindObjectsOfType returns only active renderers.
            shaders = FindObjectsOfType<Renderer>()
                .SelectMany(renderer => renderer.sharedMaterials)
                .Where(material => material != null && material.shader != null)
                .GroupBy(material => material.shader.name)
                .Select(group => new KeyValuePair<string, int>(group.Key, group.Count()))
                .OrderByDescending(pair => pair.Value)
                .ToList();
        }

        protected override void PrintWindow()
        {
            // The returned position is stored so the scroll offset survives from one draw to the
            // next.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            foreach (var shader in shaders)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(string.Format("{0}: {1}", shader.Key, shader.Value));
                GUILayout.EndHorizontal();
            }
            GUILayout.EndScrollView();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Refresh"))
            {
                // The list has already been drawn in this pass, so the refreshed counts appear
                // from the next draw on.
                Refresh();
            }
            GUILayout.EndHorizontal();
        }
    }
}
