// Stand-in for the Unity engine: UNet's NetworkWriter and NetworkReader, a real little-endian byte buffer.
using System.IO;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        readonly MemoryStream m_Stream = new MemoryStream();
        readonly BinaryWriter m_Writer;

        public NetworkWriter()
        {
            m_Writer = new BinaryWriter(m_Stream);
        }

        public byte[] ToArray()
        {
            m_Writer.Flush();
            return m_Stream.ToArray();
        }

        public void Write(short value) { m_Writer.Write(value); }
        public void Write(float value) { m_Writer.Write(value); }
        public void Write(bool value) { m_Writer.Write(value); }
        /// <summary>
        /// Strings take BinaryWriter's 7-bit length prefix, unlike UNet's two-byte length.
        /// </summary>
        public void Write(string value) { m_Writer.Write(value ?? ""); }

        public void Write(Vector3 value)
        {
            Write(value.x);
            Write(value.y);
            Write(value.z);
        }

        public void Write(NetworkInstanceId value)
        {
            WritePackedUInt32(value.Value);
        }

        public void WritePackedUInt32(uint value)
        {
            // This packs with .NET's 7-bit encoding, whose bytes differ from UNet's own
            // packed-integer format.
            m_Writer.Write7BitEncodedInt((int)value);
        }
    }

    public class NetworkReader
    {
        readonly BinaryReader m_Reader;

        public NetworkReader(byte[] buffer)
        {
            m_Reader = new BinaryReader(new MemoryStream(buffer));
        }

        public NetworkReader(NetworkWriter writer) : this(writer.ToArray())
        {
        }

        public short ReadInt16() { return m_Reader.ReadInt16(); }
        public float ReadSingle() { return m_Reader.ReadSingle(); }
        public bool ReadBoolean() { return m_Reader.ReadBoolean(); }
        public string ReadString() { return m_Reader.ReadString(); }

        public Vector3 ReadVector3()
        {
            return new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
        }

        public NetworkInstanceId ReadNetworkId()
        {
            return new NetworkInstanceId(ReadPackedUInt32());
        }

        public uint ReadPackedUInt32()
        {
            return (uint)m_Reader.Read7BitEncodedInt();
        }
    }
}
