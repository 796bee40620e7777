/*
 * Draws a minimap icon that follows a world transform. Create instantiates the prefab under the
 * given UI root and starts a coroutine. Every 0.1 s the coroutine projects the target's ground
 * position through the minimap camera into the root's centred coordinates. Off-screen icons are
 * either clamped to the edge at _offScreenSize or shrunk to zero, and the icon turns with the
 * target unless it is static. OnDestroy stops the coroutine and destroys the instantiated icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TellaDor.Services;

namespace minimap {
    public class MinimapItem : MonoBehaviour
    {   
        [Separator("TARGET")]
        [Tooltip("UI Prefab")]
        [SerializeField] GameObject _graphicPrefab;
        [SerializeField]
        [Tooltip("Transform to UI Icon will be follow")]
        Transform _target;
  
        [SerializeField] [Space(5)]
        [Separator("ICON")]
        Sprite _icon;
    
        [Tooltip("Can Icon show when is off screen?")]
        [Separator("SETTINGS")]
        [CustomToggle("Off Screen")] [SerializeField] [Space(5)]
        bool _showOffScreen = false;
        [SerializeField] float _offScreenSize;
    
        Image Graphic;
        RectTransform RectRoot;
        /// <summary>
        /// The instantiated icon belongs to this component and is destroyed together with it.
        /// </summary>
        GameObject cacheItem;
        /// <summary>
        /// Set only at the end of CreateIcon; the update loop runs only while it is true.
        /// </summary>
        bool _initialized = false;

        [Inject]
        IMiniMapService _miniMapService;

        public Vector3 TargetPosition {
            get {
                if (_target == null) {
                    return Vector3.zero;
                }
                // Height is dropped, so only the horizontal position is projected.
                return new Vector3(_target.position.x, 0, _target.position.z);
            }
        }

        [SerializeField] bool _isStatic = false;
        [SerializeField] [Tooltip("Custom Position from target position")] Vector3 _offSet = Vector3.zero;
        [SerializeField] Color _iconColor = new Color(1,1,1, 0.9f);
        [SerializeField] float _iconSize = 20;
        [SerializeField] float _borderOffScreen = 0.01f;
    
        public Sprite Icon { get { return _icon; } set { _icon = value; } }
        public Color IconColor { get { return _iconColor; } set { _iconColor = value; } }
        public float IconSize { get { return _iconSize; } set { _iconSize = value; } }
        public Transform Target { get { return _target; } set { _target = value; } }
        public bool IsStatic { get { return _isStatic; } set { _isStatic = value; } }
        
        void OnDestroy()
        {
            StopAllCoroutines();
            if (cacheItem != null) {
                Destroy(cacheItem);
            }
        }
    
        void OnEnable()
        {
        }

        public void Create(RectTransform uiRoot) {
            CreateIcon(uiRoot);
            StartCoroutine(UpdatePosition());
        }

        void CreateIcon(RectTransform minimapUIRoot) {
            cacheItem = Instantiate(_graphicPrefab);
            RectRoot = minimapUIRoot;
            Graphic = cacheItem.GetComponent<Image>();
            
            if (_icon != null) {
                Graphic.sprite = _icon;
                Graphic.color = _iconColor;
            }
            // Passing false keeps the prefab's local layout under the UI root instead of keeping
            // its world position.
            cacheItem.transform.SetParent(minimapUIRoot.transform, false);
            Graphic.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            if(_target == null)
            {
                // Without an assigned target, the icon follows this object's own transform.
                _target = this.GetComponent<Transform>();
            }

            _initialized = true;
        }

        System.Collections.IEnumerator UpdatePosition() {
            while (_initialized && !Graphic.IsDestroyed()) {
                RectTransform rt = Graphic.GetComponent<RectTransform>();

                var CorrectPosition = this.TargetPosition + _offSet;
                // Viewport coordinates run from 0 to 1 across the minimap camera's view.
                Vector2 vp2 = (Vector2) _miniMapService.MiniMap.MinimapCamera.WorldToViewportPoint(CorrectPosition);

                // Shifts the result so the root's centre is the origin. With a 200×200 root,
                // viewport (0.75, 0.5) gives (150 − 100, 100 − 100) = (50, 0).
                Vector2 position = new Vector2(vp2.x * RectRoot.sizeDelta.x - RectRoot.sizeDelta.x * 0.5F,
                        vp2.y * RectRoot.sizeDelta.y - RectRoot.sizeDelta.y * 0.5F);

                float size = _iconSize;

                if (IsOffScreen(position)) { //Is off of the screen?
                    if (_showOffScreen) {
                        // Pins the icon just inside the border. With width 200 and border 0.01, x
                        // is clamped to the range −99.99 to 99.99.
                        position.x = Mathf.Clamp(position.x, -(RectRoot.sizeDelta.x * 0.5f - _borderOffScreen), RectRoot.sizeDelta.x * 0.5f - _borderOffScreen);
                        position.y = Mathf.Clamp(position.y ,-(RectRoot.sizeDelta.y * 0.5f - _borderOffScreen) , RectRoot.sizeDelta.y * 0.5f - _borderOffScreen);
                        size = _offScreenSize;
                    } else {
                        // A target size of 0 hides the icon by shrinking it through the Lerp
                        // below.
                        size = 0;
                    }
                }
                else {
                    size = _iconSize;
                }

                // Update Graphic
                rt.anchoredPosition = position;
                // The size eases toward its target instead of jumping. At 60 fps, deltaTime × 8 ≈
                // 0.13, so each 0.1 s step closes about 13% of the gap.
                rt.sizeDelta = Vector2.Lerp(rt.sizeDelta, new Vector2(size, size), Time.deltaTime * 8);
                if (!_isStatic) {
                    // The negated yaw turns the icon around z so it matches the target's heading
                    // on the map.
                    rt.eulerAngles = new Vector3(0, 0, -_target.eulerAngles.y);
                }
                yield return new WaitForSeconds(0.1f);
            }
            
        }			
        
        /// <summary>
        /// The edges count as off-screen: with width 200 and border 0.01, any x of 99.99 or more is
        /// off-screen.
        /// </summary>
        bool IsOffScreen(Vector2 position)
        {
            if (position.x >= RectRoot.sizeDelta.x * 0.5f - _borderOffScreen
                || position.y >= RectRoot.sizeDelta.y * 0.5f - _borderOffScreen
                || position.x <= -(RectRoot.sizeDelta.x*0.5f - _borderOffScreen)
                || position.y <= -(RectRoot.sizeDelta.y * 0.5f - _borderOffScreen))
                return true;
            else
                return false;
        }
    }
}
