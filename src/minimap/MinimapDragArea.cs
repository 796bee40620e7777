using UnityEngine;
using UnityEngine.EventSystems;

namespace minimap
{
    /// <summary>
    /// Area of the minimap panel that drags the map: a press inside it starts a drag, and while the
    /// button stays down each pointer move goes to the minimap as a fraction of the screen.
    /// </summary>
    public class MinimapDragArea : MonoBehaviour, IPointerDownHandler
    {
        #region Public members
        public Texture2D CursorIcon { get; set; }
        public LogicMinimap MiniMap { get; set; }
        #endregion

        #region Private members
        bool _dragging;
        Vector3 _lastPointerPosition;
        #endregion

        public void OnPointerDown(PointerEventData eventData)
        {
            _dragging = true;
            _lastPointerPosition = Input.mousePosition;
        }

        void Update()
        {
            if (!_dragging || MiniMap == null)
                return;
            if (!Input.GetMouseButton(0))
            {
                _dragging = false;
                return;
            }

            // A move across the whole screen width is 1, so the map speed does not depend on the
            // resolution.
            Vector3 pointer = Input.mousePosition;
            Vector3 delta = pointer - _lastPointerPosition;
            _lastPointerPosition = pointer;
            MiniMap.SetDragPosition(new Vector3(delta.x / Screen.width, delta.y / Screen.height, 0));
        }
    }
}
