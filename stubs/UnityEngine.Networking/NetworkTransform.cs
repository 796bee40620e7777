// Stand-in for UNet's UnityEngine.Networking.NetworkTransform and NetworkTransformChild: the components
// that sync an object's (or a child's) transform. Plain: their settings are kept and read back; nothing
// is sent.
namespace UnityEngine.Networking
{
    [DisallowMultipleComponent]
    public class NetworkTransform : NetworkBehaviour
    {
        [SerializeField] private float m_SendInterval = 0.1f;

        /// <summary>Seconds between updates (0: none).</summary>
        public float sendInterval
        {
            get => m_SendInterval;
            set => m_SendInterval = value;
        }
    }

    public class NetworkTransformChild : NetworkBehaviour
    {
        [SerializeField] private Transform m_Target;
        [SerializeField] private float m_SendInterval = 0.1f;

        /// <summary>The child transform synced.</summary>
        public Transform target
        {
            get => m_Target;
            set => m_Target = value;
        }

        public float sendInterval
        {
            get => m_SendInterval;
            set => m_SendInterval = value;
        }
    }
}
