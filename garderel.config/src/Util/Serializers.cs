/*
 * Declares interfaces for writing and parsing CSV rows, loading binary zip bytes through a
 * serializer, and converting objects to and from an IStream or JSON by runtime type.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Util
{
	public interface ICSVSerializer
	{
		void Marsh(TextWriter os);
		void UnMarsh(List<List<string>> lines, int headerline);
	}

	public interface ICfgBinaryRead
	{
		void LoadBinaryZipFile(byte[] bytes, ICfgSerializer os, bool sync = true);
	}

	public interface ICfgSerializer
	{
		object Read(Type type, IStream os);
		void Write(object value, IStream os);
		object JsonRead(Type type, string json);
		string JsonWrite(object value);
	}
}
