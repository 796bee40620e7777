// Stand-in for UNet's UnityEngine.Networking.NetworkWriter: a growing byte buffer that message and
// behaviour code writes values into. Layout (read back by NetworkReader): little-endian integers and
// floats; bool as one byte; packed integers as 7-bit groups (low first, high bit = more); strings as
// packed UTF-8 byte count + bytes (null written as ""); netIds packed; hashes as 16 bytes; a message
// starts with a ushort size placeholder and the short message type (StartMessage / FinishMessage).
using System;
using System.Buffers.Binary;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        private byte[] m_Buffer;
        private int m_Position;

        public NetworkWriter()
        {
            m_Buffer = new byte[64];
        }

        public short Position => (short)m_Position;

        public byte[] ToArray()
        {
            var copy = new byte[m_Position];
            Array.Copy(m_Buffer, copy, m_Position);
            return copy;
        }

        public void SeekZero() => m_Position = 0;

        /// <summary>Starts a message: a ushort size (filled by FinishMessage) and the message type.</summary>
        public void StartMessage(short msgType)
        {
            SeekZero();
            Write((ushort)0);
            Write(msgType);
        }

        /// <summary>Writes the payload size (everything after the 4-byte header) at the start.</summary>
        public void FinishMessage()
        {
            BinaryPrimitives.WriteUInt16LittleEndian(new Span<byte>(m_Buffer, 0, 2), (ushort)Math.Max(0, m_Position - 4));
        }

        private Span<byte> Take(int count)
        {
            if (m_Position + count > m_Buffer.Length)
                Array.Resize(ref m_Buffer, Math.Max(m_Buffer.Length * 2, m_Position + count));
            var span = new Span<byte>(m_Buffer, m_Position, count);
            m_Position += count;
            return span;
        }

        public void Write(byte value) => Take(1)[0] = value;
        public void Write(bool value) => Take(1)[0] = (byte)(value ? 1 : 0);
        public void Write(short value) => BinaryPrimitives.WriteInt16LittleEndian(Take(2), value);
        public void Write(ushort value) => BinaryPrimitives.WriteUInt16LittleEndian(Take(2), value);
        public void Write(int value) => BinaryPrimitives.WriteInt32LittleEndian(Take(4), value);
        public void Write(uint value) => BinaryPrimitives.WriteUInt32LittleEndian(Take(4), value);
        public void Write(float value) => BinaryPrimitives.WriteSingleLittleEndian(Take(4), value);

        public void Write(string value)
        {
            byte[] bytes = value == null ? Array.Empty<byte>() : Encoding.UTF8.GetBytes(value);
            WritePackedUInt32((uint)bytes.Length);
            bytes.CopyTo(Take(bytes.Length));
        }

        public void WritePackedUInt32(uint value)
        {
            do
            {
                byte b = (byte)(value & 0x7F);
                value >>= 7;
                Write(value != 0 ? (byte)(b | 0x80) : b);
            }
            while (value != 0);
        }

        /// <summary>Raw bytes, no count (read back with ReadBytes(count)).</summary>
        public void Write(byte[] buffer, int offset, int count) => new ReadOnlySpan<byte>(buffer, offset, count).CopyTo(Take(count));

        /// <summary>A packed count and the bytes; null is written as count 0 and reads back as null.</summary>
        public void WriteBytesAndSize(byte[] buffer, int count)
        {
            WritePackedUInt32(buffer == null ? 0u : (uint)count);
            if (buffer != null) Write(buffer, 0, count);
        }

        public void Write(Vector2 value)
        {
            Write(value.x);
            Write(value.y);
        }

        public void Write(Vector3 value)
        {
            Write(value.x);
            Write(value.y);
            Write(value.z);
        }

        public void Write(Quaternion value)
        {
            Write(value.x);
            Write(value.y);
            Write(value.z);
            Write(value.w);
        }

        public void Write(Color value)
        {
            Write(value.r);
            Write(value.g);
            Write(value.b);
            Write(value.a);
        }

        public void Write(NetworkInstanceId value) => WritePackedUInt32(value.Value);

        public void Write(NetworkHash128 value)
        {
            BinaryPrimitives.WriteUInt64LittleEndian(Take(8), value.m_Low);
            BinaryPrimitives.WriteUInt64LittleEndian(Take(8), value.m_High);
        }

        /// <summary>The identity's netId (0 for null); read back by looking the id up on this machine.</summary>
        public void Write(NetworkIdentity value) => WritePackedUInt32(value == null ? 0u : value.netId.Value);

        public void Write(MessageBase msg) => msg.Serialize(this);
    }
}
