// Stand-in for Unity's UnityEngine.RectTransform: the Transform of a UI element, a rectangle placed
// relative to its parent's rectangle by anchors (fractions of the parent rect), a pivot, an anchored
// position (pivot relative to the anchor reference point, kept in localPosition) and a size delta.
// Changing a rect keeps the anchored positions of its own and its children's rects, as in Unity.
// Nothing lays the rects out beyond that (the layout groups lay nothing out).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        protected RectTransform() { }

        private Rect ParentRect => parent is RectTransform p ? p.rect : Rect.zero;

        /// <summary>Where anchoredPosition (0,0) puts the pivot, in the parent's local space.</summary>
        private Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 anchor = new Vector2(Mathf.LerpUnclamped(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), Mathf.LerpUnclamped(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
                return pr.min + Vector2.Scale(anchor, pr.size);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = m_SizeDelta + Vector2.Scale(m_AnchorMax - m_AnchorMin, ParentRect.size);
                return new Rect(-Vector2.Scale(m_Pivot, size), size);
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorReference;
            set
            {
                Vector2 p = AnchorReference + value;
                localPosition = new Vector3(p.x, p.y, localPosition.z);
            }
        }

        public Vector2 anchorMin
        {
            get => m_AnchorMin;
            set => ChangeRect(() => m_AnchorMin = value);
        }

        public Vector2 anchorMax
        {
            get => m_AnchorMax;
            set => ChangeRect(() => m_AnchorMax = value);
        }

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set => ChangeRect(() => m_SizeDelta = value);
        }

        public Vector2 pivot
        {
            get => m_Pivot;
            set => ChangeRect(() => m_Pivot = value);
        }

        /// <summary>Applies a change of anchors/size/pivot keeping the anchored positions in this subtree.</summary>
        private void ChangeRect(Action change)
        {
            var kept = new List<KeyValuePair<RectTransform, Vector2>>();
            Collect(this, kept);
            change();
            foreach (KeyValuePair<RectTransform, Vector2> k in kept) k.Key.anchoredPosition = k.Value;
        }

        private static void Collect(RectTransform t, List<KeyValuePair<RectTransform, Vector2>> kept)
        {
            kept.Add(new KeyValuePair<RectTransform, Vector2>(t, t.anchoredPosition));
            foreach (Transform child in t.m_Children)
                if (child is RectTransform rt) Collect(rt, kept);
        }

        /// <summary>Corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
    }
}
