/*
 * Drives a top-down minimap camera. After Init, each frame moves this object toward the scenery
 * centre plus a drag offset and eases the camera's orthographic size toward a target height that
 * zoom input changes. Init needs MapCanvas, DragArea and the injected services set beforehand. It
 * wires the camera to the canvas, subscribes the zoom axes now or once the input service is ready,
 * and takes the drag limits from the scenery radius. Items are spawned from a prefab and given the
 * UI root for their icons.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;


namespace minimap
{
    public class LogicMinimap : MonoBehaviour
    {
        #region Public members
        [Separator("General Settings")]
        [LayerMask, SerializeField] private int _miniMapLayer;
        [SerializeField] private Camera _minimapCamera;
        public RectTransform MMUIRoot { get; set; }
        public Canvas MapCanvas { get; set; }
        public Camera MinimapCamera
        {
            get { return _minimapCamera; }
        }
        public Vector2 HotSpot
        {
            get { return _hotSpot; }
        }

        public MinimapDragArea DragArea
        {
            get { return _dragArea; }
            set { _dragArea = value; }
        }

        #endregion

        #region Private members
        //Target to focus in the minimap
        GameObject _target = null;
        [SerializeField] Texture2D _dragCursorIcon;
        private MinimapDragArea _dragArea;
        [Separator("Items")]
        [SerializeField] GameObject _itemPrefab;
        [Inject] ISpawnService spawnService;
        bool _initialized;

        float SceneRadius;
        Vector3 SceneCentre;
        #endregion

        #region Zoom Settings

        [Separator("Zoom")]
        [Tooltip("How much should we move for each zoom click")]
        [SerializeField] int _scrollSensitivity = 3;
        [Tooltip("Maximum heights that the camera can reach.")]
        [SerializeField] float _maxHeight = 80;
        [Tooltip("Minimum heights that the camera can reach.")]
        [SerializeField] float _minHeight = 5;
        //The height that the camera has at this moment (needs to be global because we want to save the size if disabled and enabled).
        float _height = 500;
        [Tooltip("Smooth speed to height change.")]
        [SerializeField, Range(1f, 15f)] float _lerpHeight = 8;
        #endregion

        #region Drag Settings

        [SerializeField] Vector2 _dragMovementSpeed = new Vector2(100f, 100f);
        /// <summary>
        /// Replaced by the scenery radius in Init, so the inspector value only matters before that.
        /// </summary>
        [SerializeField] Vector2 _maxOffSetPosition = new Vector2(1000, 1000);
        [SerializeField] Vector2 _hotSpot = Vector2.zero;
        Vector3 _dragOffset = Vector3.zero;
        #endregion

        void Update()
        {
            // Until Init has run nothing moves, and a missing camera also stops all updates.
            if (!_initialized)
                return;
            if (_minimapCamera == null)
                return;

            PositionControll();
            MapSize();
        }

        #region Public Methods

        public void Init()
        {
            if (!_initialized)
            {

                ConfigureCamera3D();
                _height = _maxHeight;

                if (inputService.IsServiceReady)
                {
                    inputService.SubscribeAxis(OnZoomIn, RewiredActions.Camera_MinimapZoomIn);
                    inputService.SubscribeAxis(OnZoomOut, RewiredActions.Camera_MinimapZoomOut);
                }
                else
                {
                    // The handler removes itself after subscribing, so the zoom axes are
                    // subscribed only once.
                    inputService.OnServiceReady += SubscribeZoomButtons;
                }

                // DragArea must be assigned before Init; it receives the cursor icon and a
                // reference back to this map.
                _dragArea.CursorIcon = _dragCursorIcon;
                _dragArea.MiniMap = this;

                // The radius limits both axes: a radius of 500 lets the offset range from -500 to
                // 500 in x and z.
                _maxOffSetPosition = new Vector2(sceneryService.SceneryData.SceneryRadius, sceneryService.SceneryData.SceneryRadius);
                SceneCentre = sceneryService.SceneryData.SceneryCentre;
               
                _initialized = true;
            }
        }
        /// <summary>
        /// New item position support.
        /// </summary>
        public void CreateNewItem(bl_MMItemInfo item)
        {
            var inst = spawnService.Spawn(_itemPrefab);
            inst.transform.position = item.Position;
            inst.transform.rotation = Quaternion.identity;
            MinimapItem i = inst.GetComponent<MinimapItem>();
            if (item.Target != null)
            {
                i.Target = item.Target;
            }

            i.IconSize = item.Size;
            i.IconColor = item.Color;
            i.IsStatic = item.IsStatic;

            if (item.Sprite != null)
            {
                i.Icon = item.Sprite;
            }

            // Passes MMUIRoot, so it must be set before any item is created.
            i.Create(MMUIRoot);
        }

        public void SetDragPosition(Vector3 pos)
        {
            // Drag y moves the offset along world z, and both directions are inverted; with speed
            // 100, a drag of 0.01 in x moves the offset by -1.
            _dragOffset.x += -pos.x * _dragMovementSpeed.x;
            _dragOffset.z += -pos.y * _dragMovementSpeed.y;

            _dragOffset.x = Mathf.Clamp(_dragOffset.x, -_maxOffSetPosition.x, _maxOffSetPosition.x);
            _dragOffset.z = Mathf.Clamp(_dragOffset.z, -_maxOffSetPosition.y, _maxOffSetPosition.y);
        }
        #endregion

        #region Private Methods

        void ConfigureCamera3D()
        {
            //Work only for 3D camera
            if (_minimapCamera == null)
            {
                Debug.LogWarning("Not to have found a camera to configure,please assign this.");
                return;
            }
            MapCanvas.worldCamera = _minimapCamera;
            _minimapCamera.nearClipPlane = 0.015f;

            MapCanvas.planeDistance = 0.1f;
        }

        //To control the target position
        void PositionControll()
        {
            Vector3 pos = SceneCentre;
            pos += _dragOffset;
            // Eases a fixed fraction per frame; at 60 fps that is about 0.17 of the remaining
            // distance.
            transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * 10f);
        }

        //To control the size of the minimap
        void MapSize()
        {
            // Uses the same easing with _lerpHeight; at the default of 8 and 60 fps, that is about
            // 0.13 of the gap each frame.
            _minimapCamera.orthographicSize = Mathf.Lerp(_minimapCamera.orthographicSize, _height, Time.deltaTime * _lerpHeight);
        }

        void ChangeHeight(bool increase)
        {
            if (increase)
            {
                // Clamps to the bounds: with height 79, step 3 and max 80, the result is 80 rather
                // than 82.
                if (_height + _scrollSensitivity <= _maxHeight)
                    _height += _scrollSensitivity;
                else
                    _height = _maxHeight;
            }
            else
            {
                if (_height - _scrollSensitivity >= _minHeight)
                    _height -= _scrollSensitivity;
                else
                    _height = _minHeight;
            }
        }

        void OnZoomOut(InputEventData obj)
        {
            // Zooming out raises the orthographic size, so more of the scene fits in the camera.
            ChangeHeight(true);
        }

        void OnZoomIn(InputEventData obj)
        {
            ChangeHeight(false);
        }

        void SubscribeZoomButtons(IService service)
        {
            inputService.SubscribeAxis(OnZoomIn, RewiredActions.Camera_MinimapZoomIn);
            inputService.SubscribeAxis(OnZoomOut, RewiredActions.Camera_MinimapZoomOut);
            inputService.OnServiceReady -= SubscribeZoomButtons;
        }

        #endregion

        [Inject] IInputService inputService;
        [Inject] ISceneryService sceneryService;
    }
}
