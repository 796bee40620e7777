// Stand-in for UNet's UnityEngine.Networking.NetworkInstanceId (the id the server gives a spawned object,
// the same on every machine) and NetworkHash128 (a prefab's asset id).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine.Networking
{
    [Serializable]
    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        [SerializeField] private uint m_Value;

        public NetworkInstanceId(uint value)
        {
            m_Value = value;
        }

        public static readonly NetworkInstanceId Invalid = new NetworkInstanceId(uint.MaxValue);
        public static readonly NetworkInstanceId Zero = new NetworkInstanceId(0);

        public uint Value => m_Value;

        public bool IsEmpty() => m_Value == 0;

        public bool Equals(NetworkInstanceId other) => m_Value == other.m_Value;
        public override bool Equals(object obj) => obj is NetworkInstanceId other && Equals(other);
        public override int GetHashCode() => (int)m_Value;
        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) => a.m_Value == b.m_Value;
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) => a.m_Value != b.m_Value;
        public override string ToString() => m_Value.ToString();
    }

    [Serializable]
    public struct NetworkHash128 : IEquatable<NetworkHash128>
    {
        [SerializeField] internal ulong m_Low;
        [SerializeField] internal ulong m_High;

        internal NetworkHash128(ulong low, ulong high)
        {
            m_Low = low;
            m_High = high;
        }

        /// <summary>Stand-in: the asset id of a prefab whose id was never set, made from its name (MD5), so
        /// that every machine gives the same prefab the same id.</summary>
        internal static NetworkHash128 FromName(string name)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(name ?? ""));
            return new NetworkHash128(BitConverter.ToUInt64(hash, 0), BitConverter.ToUInt64(hash, 8));
        }

        public bool IsValid() => (m_Low | m_High) != 0;

        public void Reset()
        {
            m_Low = 0;
            m_High = 0;
        }

        public bool Equals(NetworkHash128 other) => m_Low == other.m_Low && m_High == other.m_High;
        public override bool Equals(object obj) => obj is NetworkHash128 other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(m_Low, m_High);
        public static bool operator ==(NetworkHash128 a, NetworkHash128 b) => a.Equals(b);
        public static bool operator !=(NetworkHash128 a, NetworkHash128 b) => !a.Equals(b);
        public override string ToString() => m_Low.ToString("x16") + m_High.ToString("x16");
    }
}
