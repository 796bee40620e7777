// Stand-in for Unity's UnityEngine.Camera: nothing is rendered. The camera's settings are plain data
// (setters read back); Camera.main / allCameras find the live enabled cameras; point conversions use a
// real pinhole (or orthographic) projection from the camera's transform, field of view, clip planes and
// pixel size (its target texture's, else the Screen's), or the projection matrix set by the caller.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        VertexLit = 0,
        Forward = 1,
        DeferredLighting = 2,
        DeferredShading = 3
    }

    [System.Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4
    }

    public enum StereoTargetEyeMask
    {
        None = 0,
        Left = 1,
        Right = 2,
        Both = 3
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        /// <summary>Not called by the scripts; set in a definition for cameras Unity's scene made orthographic.</summary>
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public float[] layerCullDistances = new float[32];
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public bool allowHDR = true;
        public bool useOcclusionCulling = true;
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public DepthTextureMode depthTextureMode;
        public StereoTargetEyeMask stereoTargetEye = StereoTargetEyeMask.Both;
        public int targetDisplay;
        /// <summary>The viewport on the display in normalised coordinates; plain data (points use the full pixel size).</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;
        [System.NonSerialized] private float m_Aspect = -1f;
        [System.NonSerialized] private bool m_CustomProjection;
        [System.NonSerialized] private Matrix4x4 m_Projection;

        /// <summary>The first enabled camera tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in FindLive(typeof(Camera), false))
                {
                    var c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (Object o in FindLive(typeof(Camera), false))
                    if (((Camera)o).enabled) list.Add((Camera)o);
                return list.ToArray();
            }
        }

        [System.Obsolete("use fieldOfView")]
        public float fov
        {
            get => fieldOfView;
            set => fieldOfView = value;
        }

        private int PixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        private int PixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        /// <summary>Width / height: the pixel ratio unless set.</summary>
        public float aspect
        {
            get => m_Aspect > 0f ? m_Aspect : PixelHeight == 0 ? 1f : (float)PixelWidth / PixelHeight;
            set => m_Aspect = value;
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_CustomProjection) return m_Projection;
                return orthographic ? Orthographic() : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set
            {
                m_Projection = value;
                m_CustomProjection = true;
            }
        }

        public void ResetProjectionMatrix() => m_CustomProjection = false;

        private Matrix4x4 Orthographic()
        {
            float h = orthographicSize, w = orthographicSize * aspect, n = nearClipPlane, f = farClipPlane;
            var m = Matrix4x4.identity;
            m.m00 = 1f / w;
            m.m11 = 1f / h;
            m.m22 = -2f / (f - n);
            m.m23 = -(f + n) / (f - n);
            return m;
        }

        /// <summary>Camera space looks down -z (Unity's convention); the transform's forward is +z.</summary>
        private Matrix4x4 CameraToWorld => Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one) * Matrix4x4.Scale(new Vector3(1f, 1f, -1f));

        internal Matrix4x4 WorldToCamera => CameraToWorld.inverse;

        /// <summary>x, y in 0..1 across the view, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 view = WorldToCamera.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            float w = clip.w == 0f ? 1e-6f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -view.z);
        }

        /// <summary>Screen pixel x, y and distance z in front of the camera to a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float nx = position.x / PixelWidth * 2f - 1f, ny = position.y / PixelHeight * 2f - 1f;
            Matrix4x4 unproject = projectionMatrix.inverse;
            Vector3 near = Unproject(unproject, nx, ny, -1f), far = Unproject(unproject, nx, ny, 1f);
            float t = far.z == near.z ? 0f : (-position.z - near.z) / (far.z - near.z);
            return CameraToWorld.MultiplyPoint3x4(Vector3.LerpUnclamped(near, far, t));
        }

        private static Vector3 Unproject(Matrix4x4 inverse, float x, float y, float z)
        {
            Vector4 v = inverse * new Vector4(x, y, z, 1f);
            return new Vector3(v.x, v.y, v.z) / v.w;
        }
    }

    /// <summary>Stand-in for Unity's FlareLayer: a camera part that draws lens flares; nothing to hold.</summary>
    public class FlareLayer : Behaviour
    {
    }
}
