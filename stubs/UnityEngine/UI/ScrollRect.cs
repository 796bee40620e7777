// Stand-in for Unity's UnityEngine.UI.ScrollRect: a content rect scrolled inside the ScrollRect's own
// rect (the view). The normalized position is computed from where the content's bounds lie within the
// view (0: content's start edge at the view's start, 1: its end edge at the view's end); setting it
// moves the content (laid out in the view's space, as a child of the view or of a viewport filling it).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [SelectionBase]
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }

        private RectTransform ViewRect => (RectTransform)transform;

        public Vector2 normalizedPosition
        {
            get => new Vector2(GetNormalizedPosition(0), GetNormalizedPosition(1));
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        /// <summary>The content's bounds in the view's local space.</summary>
        private void ContentBounds(out Vector2 min, out Vector2 max)
        {
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            RectTransform view = ViewRect;
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector3 c in corners)
            {
                Vector2 p = view.InverseTransformPoint(c);
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
        }

        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null) return 0f;
            ContentBounds(out Vector2 contentMin, out Vector2 contentMax);
            Rect view = ViewRect.rect;
            float hidden = contentMax[axis] - contentMin[axis] - view.size[axis];
            if (hidden <= 0f) return view.min[axis] > contentMin[axis] ? 1f : 0f;
            return (view.min[axis] - contentMin[axis]) / hidden;
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            ContentBounds(out Vector2 contentMin, out Vector2 contentMax);
            Rect view = ViewRect.rect;
            float hidden = contentMax[axis] - contentMin[axis] - view.size[axis];
            Vector3 local = m_Content.localPosition;
            local[axis] += view.min[axis] - value * hidden - contentMin[axis];
            m_Content.localPosition = local;
        }
    }
}
