namespace Util
{
    using System;
    using System.Buffers.Binary;
    using System.IO;
    using System.Text;

    // One byte format for every stream: little-endian numbers, a bool as one byte, a TypeId as its
    // Int32, strings and byte arrays as an Int32 length (-1 for null) followed by the bytes (UTF-8).
    public interface IStream
    {
        long Position { get; }
        void SetLength(long value);
        long Seek(long offset, SeekOrigin origin);

        void WriteInt32(int v);
        void WriteInt64(long v);
        void WriteSingle(float v);
        void WriteDouble(double v);
        void WriteBoolean(bool v);
        void WriteString(string v);
        void WriteBytes(byte[] v);
        void WriteTypeId(TypeId v);

        int ReadInt32();
        long ReadInt64();
        float ReadSingle();
        double ReadDouble();
        bool ReadBoolean();
        string ReadString();
        byte[] ReadBytes();
        TypeId ReadTypeId();
    }

    public class IOStream : Stream, IStream
    {
        public readonly Stream os;
        private readonly byte[] m_buf = new byte[8];

        public IOStream(Stream os)
        {
            this.os = os;
        }

        public override bool CanRead { get { return os.CanRead; } }
        public override bool CanSeek { get { return os.CanSeek; } }
        public override bool CanWrite { get { return os.CanWrite; } }
        public override long Length { get { return os.Length; } }
        public override long Position { get { return os.Position; } set { os.Position = value; } }
        public override void Flush() { os.Flush(); }
        public override int Read(byte[] buffer, int offset, int count) { return os.Read(buffer, offset, count); }
        public override long Seek(long offset, SeekOrigin origin) { return os.Seek(offset, origin); }
        public override void SetLength(long value) { os.SetLength(value); }
        public override void Write(byte[] buffer, int offset, int count) { os.Write(buffer, offset, count); }

        public void WriteInt32(int v) { BinaryPrimitives.WriteInt32LittleEndian(m_buf, v); os.Write(m_buf, 0, 4); }
        public void WriteInt64(long v) { BinaryPrimitives.WriteInt64LittleEndian(m_buf, v); os.Write(m_buf, 0, 8); }
        public void WriteSingle(float v) { BinaryPrimitives.WriteSingleLittleEndian(m_buf, v); os.Write(m_buf, 0, 4); }
        public void WriteDouble(double v) { BinaryPrimitives.WriteDoubleLittleEndian(m_buf, v); os.Write(m_buf, 0, 8); }
        public void WriteBoolean(bool v) { os.WriteByte(v ? (byte)1 : (byte)0); }
        public void WriteTypeId(TypeId v) { WriteInt32(v.typeId); }
        public void WriteString(string v) { WriteBytes(v == null ? null : Encoding.UTF8.GetBytes(v)); }

        public void WriteBytes(byte[] v)
        {
            WriteInt32(v == null ? -1 : v.Length);
            if (v != null) os.Write(v, 0, v.Length);
        }

        public int ReadInt32() { return BinaryPrimitives.ReadInt32LittleEndian(Fill(m_buf, 4)); }
        public long ReadInt64() { return BinaryPrimitives.ReadInt64LittleEndian(Fill(m_buf, 8)); }
        public float ReadSingle() { return BinaryPrimitives.ReadSingleLittleEndian(Fill(m_buf, 4)); }
        public double ReadDouble() { return BinaryPrimitives.ReadDoubleLittleEndian(Fill(m_buf, 8)); }
        public bool ReadBoolean() { return Fill(m_buf, 1)[0] != 0; }
        public TypeId ReadTypeId() { return (TypeId)ReadInt32(); }

        public string ReadString()
        {
            var bytes = ReadBytes();
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        public byte[] ReadBytes()
        {
            int len = ReadInt32();
            return len < 0 ? null : Fill(new byte[len], len);
        }

        private byte[] Fill(byte[] buf, int count)
        {
            os.ReadExactly(buf, 0, count);
            return buf;
        }
    }

    public class RawStream : IOStream
    {
        public RawStream(Stream os) : base(os) { }
    }

    public class CodeStream : IOStream
    {
        public CodeStream(Stream os) : base(os) { }
    }
}
