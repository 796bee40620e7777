// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster: the graphics of its canvas under a screen point.
// Only screen-space-overlay canvases on the mouse's display are hit (their rects are in that display's
// pixels, see Canvas); a graphic is hit when it is active, a raycast target, not blocked by a
// CanvasGroup, and the point lies in its rect. Graphics later in the hierarchy are drawn on top (higher depth).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null || canvas.renderMode != RenderMode.ScreenSpaceOverlay || canvas.targetDisplay != Input.s_MouseDisplay) return;
            Graphic[] graphics = canvas.GetComponentsInChildren<Graphic>();
            for (int depth = 0; depth < graphics.Length; depth++)
            {
                Graphic g = graphics[depth];
                if (!g.raycastTarget || !g.isActiveAndEnabled || g.rectTransform == null) continue;
                if (!CanvasGroup.AllowsRaycasts(g.transform) || !Contains(g.rectTransform, eventData.position)) continue;
                resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, depth = depth, index = resultAppendList.Count });
            }
        }

        /// <summary>Whether the view ray through the screen point (pixels are world x/y here) meets the rect's plane inside the rect.</summary>
        private static bool Contains(RectTransform rect, Vector2 screenPoint)
        {
            Vector3 normal = rect.rotation * Vector3.back;
            var origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
            float denom = Vector3.Dot(Vector3.forward, normal);
            if (Mathf.Approximately(denom, 0f)) return false;
            float distance = Vector3.Dot(rect.position - origin, normal) / denom;
            Vector2 local = rect.InverseTransformPoint(origin + Vector3.forward * distance);
            return rect.rect.Contains(local);
        }
    }
}
