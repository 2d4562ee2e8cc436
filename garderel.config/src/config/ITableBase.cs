/*
 * Table contract: read and write through an IStream and ICfgSerializer, plus a count.
 */
using Util;

namespace config
{
	public interface ITableBase
	{
		void Write(IStream os, ICfgSerializer ser);
		void Read(IStream os, ICfgSerializer ser, bool sync);
		int count { get; }
	}
}
