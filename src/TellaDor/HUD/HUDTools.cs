using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Helpers for HUD objects: adding prefab copies under a parent, clearing a parent, and
    /// showing or hiding an object.
    /// </summary>
    public static class HUDTools
    {
        /// <summary>
        /// A copy of the prefab as the parent's last child, on the parent's layer, with its local
        /// position, rotation and scale as in the prefab.
        /// </summary>
        public static GameObject AddChild(GameObject parent, GameObject prefab)
        {
            GameObject child = Object.Instantiate(prefab, parent.transform, false);
            child.name = prefab.name;
            child.layer = parent.layer;
            return child;
        }

        /// <summary>
        /// Destroys every child (at the end of the frame, as Destroy does).
        /// </summary>
        public static void DestroyChildren(Transform parent)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Object.Destroy(parent.GetChild(i).gameObject);
            }
        }

        public static void SetActive(GameObject go, bool state)
        {
            if (go != null)
            {
                go.SetActive(state);
            }
        }

        /// <summary>
        /// True when the object exists and is active in the hierarchy.
        /// </summary>
        public static bool GetActive(GameObject go)
        {
            return go != null && go.activeInHierarchy;
        }
    }
}
