// Stand-in for Unity's UnityEngine.Canvas, CanvasGroup, CanvasRenderer and RenderMode: plain data of the
// UI's drawing surface; nothing is drawn. A root screen-space-overlay canvas spans the screen of its
// display (its rect is the screen in pixels, set when its render mode is and at each frame's end, as
// Unity's canvas update does, whatever the code set) so UI rects and pointer positions share one
// space. A CanvasGroup's flags are read by the selectables (interactable) and the raycaster
// (blocksRaycasts).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public sealed class Canvas : Behaviour
    {
        private RenderMode m_RenderMode;
        private Camera m_WorldCamera;
        private float m_PlaneDistance = 100f;

        public RenderMode renderMode
        {
            get => m_RenderMode;
            set
            {
                m_RenderMode = value;
                FitScreen();
            }
        }

        public Camera worldCamera
        {
            get => m_WorldCamera;
            set => m_WorldCamera = value;
        }

        public float planeDistance
        {
            get => m_PlaneDistance;
            set => m_PlaneDistance = value;
        }

        /// <summary>The display a screen-space overlay canvas is drawn on; plain data.</summary>
        public int targetDisplay { get; set; }

        private static readonly List<Canvas> s_Enabled = new List<Canvas>();

        private void OnEnable() => s_Enabled.Add(this);

        private void OnDisable() => s_Enabled.Remove(this);

        /// <summary>The player loop's canvas update, after LateUpdate.</summary>
        internal static void FitEnabled()
        {
            foreach (Canvas canvas in s_Enabled.ToArray())
                if (canvas != null) canvas.FitScreen();
        }

        /// <summary>A root overlay canvas covers the screen: a Screen.width x height rect, bottom-left at the origin.</summary>
        private void FitScreen()
        {
            if (m_RenderMode != RenderMode.ScreenSpaceOverlay || !(transform is RectTransform rt)) return;
            if (rt.parent != null && rt.parent.GetComponentInParent<Canvas>() != null) return;
            var size = new Vector2(Screen.width, Screen.height);
            var centre = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            if (rt.anchorMin == Vector2.zero && rt.anchorMax == Vector2.zero && rt.pivot == new Vector2(0.5f, 0.5f)
                && rt.sizeDelta == size && rt.position == centre && rt.rotation == Quaternion.identity && rt.lossyScale == Vector3.one) return;
            rt.rotation = Quaternion.identity;
            rt.localScale = Vector3.one;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = size;
            rt.position = centre;
        }
    }

    [DisallowMultipleComponent]
    public sealed class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;
        private bool m_Interactable = true;
        private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = Mathf.Clamp01(value);
        }

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        public bool blocksRaycasts
        {
            get => m_BlocksRaycasts;
            set => m_BlocksRaycasts = value;
        }

        /// <summary>No enabled group on t or above it turns interaction off.</summary>
        internal static bool AllowsInteraction(Transform t)
        {
            foreach (CanvasGroup g in t.GetComponentsInParent<CanvasGroup>(true))
                if (g.enabled && !g.m_Interactable) return false;
            return true;
        }

        /// <summary>No enabled group on t or above it stops raycasts.</summary>
        internal static bool AllowsRaycasts(Transform t)
        {
            foreach (CanvasGroup g in t.GetComponentsInParent<CanvasGroup>(true))
                if (g.enabled && !g.m_BlocksRaycasts) return false;
            return true;
        }
    }

    public sealed class CanvasRenderer : Component
    {
        private float m_Alpha = 1f;

        public void SetAlpha(float alpha) => m_Alpha = alpha;
        public float GetAlpha() => m_Alpha;
    }
}
