// Stand-in for UNet's UnityEngine.Networking.NetworkReader: reads back, in order, what a NetworkWriter
// wrote (layout described there). Reading past the end throws IndexOutOfRangeException.
using System;
using System.Buffers.Binary;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkReader
    {
        private readonly byte[] m_Buffer;
        private readonly int m_Start;
        private readonly int m_End;
        private int m_Position;

        public NetworkReader()
            : this(Array.Empty<byte>())
        {
        }

        public NetworkReader(byte[] buffer)
            : this(buffer, 0, buffer.Length)
        {
        }

        public NetworkReader(NetworkWriter writer)
            : this(writer.ToArray())
        {
        }

        internal NetworkReader(byte[] buffer, int start, int end)
        {
            m_Buffer = buffer;
            m_Start = start;
            m_End = end;
            m_Position = start;
        }

        /// <summary>Bytes read so far.</summary>
        public uint Position => (uint)(m_Position - m_Start);

        /// <summary>Total bytes in the buffer.</summary>
        public int Length => m_End - m_Start;

        public void SeekZero() => m_Position = m_Start;

        private ReadOnlySpan<byte> Take(int count)
        {
            if (count < 0 || m_Position + count > m_End)
                throw new IndexOutOfRangeException("NetworkReader: read " + count + " bytes at " + Position + " past the end (" + Length + ")");
            var span = new ReadOnlySpan<byte>(m_Buffer, m_Position, count);
            m_Position += count;
            return span;
        }

        public byte ReadByte() => Take(1)[0];
        public bool ReadBoolean() => Take(1)[0] != 0;
        public short ReadInt16() => BinaryPrimitives.ReadInt16LittleEndian(Take(2));
        public ushort ReadUInt16() => BinaryPrimitives.ReadUInt16LittleEndian(Take(2));
        public int ReadInt32() => BinaryPrimitives.ReadInt32LittleEndian(Take(4));
        public uint ReadUInt32() => BinaryPrimitives.ReadUInt32LittleEndian(Take(4));
        public float ReadSingle() => BinaryPrimitives.ReadSingleLittleEndian(Take(4));

        public string ReadString()
        {
            // The length prefix is read here as a packed uint, whereas UNet's NetworkReader reads
            // a UInt16 and rejects strings of 32 KB or more, so the two byte layouts differ.
            uint count = ReadPackedUInt32();
            if (count > (uint)(m_End - m_Position))
                throw new IndexOutOfRangeException("NetworkReader: string of " + count + " bytes past the end");
            return Encoding.UTF8.GetString(Take((int)count));
        }

        /// <summary>
        /// Packed values here use seven bits per byte plus a continuation bit, lowest group first:
        /// 300 reads from the bytes 0xAC 0x02. UNet's own packed format uses a different byte
        /// scheme.
        /// </summary>
        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; shift < 35; shift += 7)
            {
                byte b = ReadByte();
                value |= (uint)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) return value;
            }
            throw new IndexOutOfRangeException("NetworkReader: packed value too long");
        }

        public byte[] ReadBytes(int count) => Take(count).ToArray();

        public byte[] ReadBytesAndSize()
        {
            uint count = ReadPackedUInt32();
            return count == 0 ? null : ReadBytes((int)Math.Min(count, int.MaxValue));
        }

        public Vector2 ReadVector2() => new Vector2(ReadSingle(), ReadSingle());

        public Vector3 ReadVector3() => new Vector3(ReadSingle(), ReadSingle(), ReadSingle());

        public Quaternion ReadQuaternion() => new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());

        public Color ReadColor() => new Color(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());

        public NetworkInstanceId ReadNetworkId() => new NetworkInstanceId(ReadPackedUInt32());

        public NetworkHash128 ReadNetworkHash128()
        {
            ulong low = BinaryPrimitives.ReadUInt64LittleEndian(Take(8));
            ulong high = BinaryPrimitives.ReadUInt64LittleEndian(Take(8));
            return new NetworkHash128(low, high);
        }

        /// <summary>The object with the netId read, as spawned on this machine (server first, then client); null if none.</summary>
        public NetworkIdentity ReadNetworkIdentity()
        {
            NetworkInstanceId id = ReadNetworkId();
            if (id.IsEmpty()) return null;
            NetworkIdentity identity = NetworkServer.active ? NetworkServer.FindIdentity(id) : null;
            if (identity == null) ClientScene.objects.TryGetValue(id, out identity);
            return identity == null ? null : identity;
        }

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(this);
            return msg;
        }
    }
}
