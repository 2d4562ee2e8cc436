/*
 * An immutable value type that describes a slice of a byte array by buffer, offset and count;
 * nothing checks that the slice fits.
 */
namespace Util{
	public struct DataWrapper : IByteArrayBuffer{
		private byte[] m_buffer;
		private int m_offset;
		private int m_count;
		public byte[] buffer{ get{ return m_buffer;} }
		public int offset{ get{ return m_offset;} }
		public int count { get{ return m_count;} }
		public DataWrapper(byte[] buffer, int offset, int count){
			m_buffer = buffer;
			m_offset = offset;
			m_count = count;
		}
	}
}
