/*
 * Turns rows of text cells into record objects by reflection and keeps them in singleton tables
 * that hold both a list and a primary-key dictionary. CsvUnmarsh walks the rows after the header
 * rows and skips any row that is blank in the columns the record type uses. It hands each
 * remaining row to DeserializeO, which fills public fields in order while moving one column cursor
 * shared through the recursion. ConvertToType parses a single cell; arrays, lists and nested
 * classes packed into one cell are split by separators chosen from their nesting depth. A field
 * marked ExcelX2 lets a row whose first cell is empty append to the previous record's list instead
 * of starting a new record. ConfigTable loads lazily: Read keeps a stream, and CheckInternal,
 * called by every accessor, reads a count and that many records once, while CSVTable.UnMarsh fills
 * the same list and dictionary from rows instead.
 */
using Util;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Text;
using System.Globalization;

namespace config
{
    public class CSVHelper
    {
        /// <summary>
        /// Must be assigned before the byte-array overload of CSVTable.UnMarsh runs; it turns a
        /// file type and raw bytes into rows of cells, and invoking it while unset throws a
        /// NullReferenceException.
        /// </summary>
        public static Func<string, byte[], List<List<string>>> linesConverter;
    }
	public class UserDefineFormatParser
	{
		/// <summary>
		/// Indexed by nesting depth minus one, as GetLayer computes it. A flat list splits on '|'.
		/// In List&lt;List&lt;int&gt;&gt; the outer level splits on ';' and each inner list on '|',
		/// so "1|2;3|4" becomes [[1,2],[3,4]]. Depth 3 uses '&amp;'.
		/// </summary>
		private static char[] ListSplits = { '|', ';', '&' };
		/// <summary>
		/// Used only by CsvMarsh, between header names and between values; parsing receives cells
		/// that are already split.
		/// </summary>
		public const char FieldSplit = '\t';

        /// <summary>
        /// Builds a fresh object from cells starting at column 0, with no previous record to merge
        /// into.
        /// </summary>
        public static object DeserializeO(Type destType, IList<string> lines)
        {
            int column = 0;
            return DeserializeO(destType, lines, null, ref column);
        }

        /// <summary>
        /// Starts at column 0 but may merge into lastValue; CsvUnmarsh calls this once per row with
        /// the previous record.
        /// </summary>
        internal static object DeserializeO(Type destType, IList<string> lines, object lastValue)
        {
            int column = 0;
            return DeserializeO(destType, lines, lastValue, ref column);
        }

        /// <summary>
        /// Reads fields in the order GetFields returns them. The cursor moves by one cell for a
        /// plain field, and by as many cells as the field's type consumes for a Column-marked field
        /// or the ExcelX2 list element. On return, column is where the caller's next field starts.
        /// </summary>
        internal static object DeserializeO(Type destType, IList<string> lines, object lastValue, ref int column)
        {
            FieldInfo[] fields = destType.GetFields(BindingFlags.Instance | BindingFlags.Public);
            FieldInfo x2 = null;
            // Scans from the end and stops at the first ExcelX2 field it meets, so when several
            // exist only the one latest in field order becomes the merge list; Ignore-marked
            // fields are never picked.
            for (int i = fields.Length - 1; i >= 0; --i)
            {
                var field = fields[i];
                if (field.IsDefined(typeof(IgnoreAttribute), true))
                    continue;
                if (field.IsDefined(typeof(ExcelX2Attribute), true))
                {
                    x2 = field;
                    break;
                }
            }

            object target = lastValue;
            // A new object is made unless three things hold: there is a previous value, the type
            // has an ExcelX2 field, and the cell at the cursor is empty. Example: previous record
            // id=5 and a row ["", "b"] with id first and an ExcelX2 list second; the empty id cell
            // makes this row continue record 5.
            if (lastValue == null || !string.IsNullOrEmpty(lines[column]) || x2 == null)
            {
                target = Activator.CreateInstance(destType);
            }

            for (int i = 0; i < fields.Length; i++)
            {
                var field = fields[i];
                if (field.IsDefined(typeof(IgnoreAttribute), true))
                    continue;
                if (field == x2)
                {
                    // 二合一的 list函数
                    IList lst = (IList)field.GetValue(target);
                    // The list is created on first use, through the field type's parameterless
                    // constructor.
                    if (lst == null)
                    {
                        lst = (IList)Activator.CreateInstance(field.FieldType);
                        field.SetValue(target, lst);
                    }
                    // The list's last element is passed down as lastValue so that element types
                    // with their own ExcelX2 list can merge recursively. If the same object comes
                    // back, it was merged in place and is not added a second time.
                    object lastinlst = (lst.Count > 0 ? lst[lst.Count - 1] : null);
                    Type listEleType = field.FieldType.GetGenericArguments()[0];
                    
                    object val = DeserializeO(listEleType, lines, lastinlst, ref column);
                    if (val != lastinlst)
                    {
                        lst.Add(val);
                    }
                }
                else
                {
                    // A Column-marked field spreads over several cells: its type's fields are read
                    // from the same row at the current cursor, not packed into one cell.
                    if (field.IsDefined(typeof(ColumnAttribute), true))
                    {
                        object val = DeserializeO(field.FieldType, lines, null, ref column);
                        // The cells are consumed even when the value is dropped, so column stays
                        // aligned for the fields after this one.
                        if (lastValue != target) field.SetValue(target, val);    // x2合并后保留第一个
                        continue;
                    }

                    // Every plain field takes exactly one cell, even when that cell holds a whole
                    // separated list or a comma-split nested object.
                    object value = ConvertToType(field.FieldType, lines, ref column);
                    if (lastValue != target) field.SetValue(target, value);      // x2合并后保留第一个
                }
            }
            return target;
        }

        /// <summary>
        /// Reads exactly one cell at column and advances the cursor by one. An empty cell gives the
        /// type's zero value for scalars, enums and DateTime, an empty array or list, or a
        /// default-constructed class. Numbers and dates use the invariant culture, so "1.5" parses
        /// the same on any machine. Text that does not parse throws from the Parse call.
        /// </summary>
        public static object ConvertToType(Type type, IList<string> lines, ref int column)
        {
            if (type == typeof(string))
            {
                return lines[column++];
            }
            else if (type == typeof(char))
            {
                string val = lines[column++];
                if (string.IsNullOrEmpty(val)) return '\0';
                return char.Parse(val);
            }
            else if (type == typeof(short))
            {
                string val = lines[column++];
                if (string.IsNullOrEmpty(val)) return (short)0;
                return short.Parse(val, CultureInfo.InvariantCulture);
            }
            else if (type == typeof(int))
            {
                string val = lines[column++];
                if (string.IsNullOrEmpty(val)) return 0;
                return int.Parse(val, CultureInfo.InvariantCulture);
            }
            else if (type == typeof(float))
            {
                string val = lines[column++];
                if (string.IsNullOrEmpty(val)) return 0f;
                return float.Parse(val, CultureInfo.InvariantCulture);
            }
            else if (type == typeof(double))
            {
                string val = lines[column++];
                if (string.IsNullOrEmpty(val)) return 0d;
                return double.Parse(val, CultureInfo.InvariantCulture);
            }
            else if (type == typeof(bool))
            {
                string val = lines[column++];
                if (string.IsNullOrEmpty(val)) return false;
                // Only the integer 1 gives true: "0" and "2" give false, and text like "true"
                // throws because it goes through int.Parse.
                return int.Parse(val, CultureInfo.InvariantCulture) == 1 ? true : false;
            }
            else if (type.IsEnum)
            {
                string val = lines[column++];
                if (string.IsNullOrEmpty(val))
                {
                    return Enum.ToObject(type, 0);
                }
                // Accepts a member name or a numeric string; names are matched case-sensitively.
                return Enum.Parse(type, val);
            }
            else if (type == typeof(DateTime))
            {
                string val = lines[column++];
                if (string.IsNullOrEmpty(val)) return new DateTime();
                return DateTime.Parse(val, CultureInfo.InvariantCulture);
            }
            else if (type.IsArray || type == typeof(Array))
            {
                // The whole array lives in this one cell; ConvertToArray splits it by depth.
                string val = lines[column++];
                return ConvertToArray(type, val);
            }
            else if (type.IsClass || type.IsValueType)
            {
                if (type.IsGenericType)
                {
                    Type genericTypeDef = type.GetGenericTypeDefinition();
                    // Generic types that implement IList<> read one cell as a separated list; any
                    // other generic class or struct is read as a comma-split nested object.
                    if (Helper.HasImplementedRawGeneric(genericTypeDef, typeof(IList<>)))
                    {
                        string val = lines[column++];
                        return ConvertToList(type, val);
                    }
                    else if (type.IsClass || type.IsValueType)
                    {
                        string val = lines[column++];
                        return ConvertToClass(type, val);
                    }
                    throw new Exception("Not support type!");
                }
                else
                {
                    // Non-generic classes and structs come from one cell whose parts are split on
                    // ','.
                    string val = lines[column++];
                    return ConvertToClass(type, val);
                }
            }
            else
            {
                throw new Exception("Not support type!");
            }
        }

        /// <summary>
        /// Counts how many list or array levels a type nests, which picks the ListSplits separator
        /// for the outermost level. Primitives and enums count 0, each array or IList&lt;&gt; level
        /// adds 1, and a class takes the maximum over its public fields, leaving out Ignore and
        /// ExcelX2 fields. Example: a class with an int[] field counts 1, so an array of it counts
        /// 2. Its elements then split on ';', each element on ',' into fields, and the inner int[]
        /// on '|': "1,2|3;4,5" gives two records.
        /// </summary>
        private static int GetLayer(Type type)
        {
            if (type.IsPrimitive || type.IsEnum)
            {
                return 0;
            }
            else if (type.IsArray || type == typeof(Array))
            {
                return 1 + GetLayer(type.GetElementType());
            }
            else if (type.IsClass || type.IsValueType)
            {
                if (type.IsGenericType)
                {
                    Type genericTypeDef = type.GetGenericTypeDefinition();
                    if (Helper.HasImplementedRawGeneric(genericTypeDef, typeof(IList<>)))
                    {
                        return 1 + GetLayer(type.GetGenericArguments()[0]);
                    }
                }
                int max = 0;
                FieldInfo[] fieldInfos = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                for (int i = fieldInfos.Length - 1; i >= 0; --i)
                {
                    var fieldInfo = fieldInfos[i];
                    if (fieldInfo.IsDefined(typeof(IgnoreAttribute), true) || fieldInfo.IsDefined(typeof(ExcelX2Attribute), true))
                        continue;
                    int val = GetLayer(fieldInfo.FieldType);
                    if (val > max)
                    {
                        max = val;
                    }
                }
                return max;
            }
            else
                return 0;
        }

		public static object ConvertToArray(Type type, string elementStr)
		{
			Type eleType = type.GetElementType();
			// An empty cell yields a zero-length array, so GetLayer is never consulted and a layer
			// of 0 cannot index ListSplits here.
			if (string.IsNullOrEmpty(elementStr))
			{
				return Array.CreateInstance(eleType, 0);
			}
			else
			{
				int layer = GetLayer(type);
				string[] eleValues = elementStr.Split(ListSplits[layer - 1]);
				Array arrInstance = Array.CreateInstance(eleType, eleValues.Length);
				for (int i = 0; i < eleValues.Length; i++)
				{
                    // Each split piece is converted as its own cell: the piece array is the row,
                    // and the cursor starts at the piece's index.
                    int column = i;
					arrInstance.SetValue(ConvertToType(eleType, eleValues, ref column), i);
				}
				return arrInstance;
			}
		}

		public static object ConvertToList(Type type, string elementStr)
		{
			// The list is built through its parameterless constructor and returned empty for an
			// empty cell.
			IList listInstance = (IList)Activator.CreateInstance(type);
			if (string.IsNullOrEmpty(elementStr))
			{
				return listInstance;
			}
			else
			{
				// The depth counts from the list type itself, so it is at least 1 and the index
				// into ListSplits is at least 0.
				int layer = GetLayer(type);
				Type constructedType = type.GetGenericArguments()[0];
				string[] eleValues = elementStr.Split(ListSplits[layer - 1]);
				for (int i = 0; i < eleValues.Length; i++)
				{
                    int column = i;
					listInstance.Add(ConvertToType(constructedType, eleValues, ref column));
				}
				return listInstance;
			}
		}

		public static object ConvertToDict(Type type, string elementStr)
		{
			// Expects "k|v;k|v" with fixed separators whatever the nesting depth. Each pair's key
			// is cell 0 and its value cell 1, and a repeated key throws from IDictionary.Add.
			string[] eleValues = elementStr.Split(';');
			System.Collections.IDictionary dictInstance = (System.Collections.IDictionary)Activator.CreateInstance(type);
			Type[] constructedTypes = type.GetGenericArguments();

			for (int i = 0; i < eleValues.Length; i++)
			{
				string[] kvs = eleValues[i].Split('|');
				int keyColumn = 0;
				int valueColumn = 1;
				object key = ConvertToType(constructedTypes[0], kvs, ref keyColumn);
				object value = ConvertToType(constructedTypes[1], kvs, ref valueColumn);
				dictInstance.Add(key, value);
			}
			return dictInstance;
		}

		public static object ConvertToClass(Type type, string line)
		{
            // An empty cell gives a default-constructed object; otherwise the cell is split on ','
            // and read as a fresh row, so all of a nested object's fields must sit in that one
            // cell in order.
            if (string.IsNullOrEmpty(line))
            {
                return Activator.CreateInstance(type);
            }
            else
                return DeserializeO(type, line.Split(','));
		}

		/// <summary>
		/// Writes one header line of field names before the first record, then one tab-joined line
		/// per record using each field's ToString; an empty list writes nothing at all. Columns
		/// come from GetFields() without filtering by Ignore.
		/// </summary>
		public static void CsvMarsh<TValue>(List<TValue> RecordArray, System.IO.TextWriter os)
		{
			int lineCount = 0;
			for (int i = 0; i < RecordArray.Count; i++)
			{
				TValue data = RecordArray[i];
				if (lineCount == 0)
				{
					Type t = typeof(TValue);
					FieldInfo[] fields = t.GetFields();
					int fieldsCount = 0;
					StringBuilder strHeader = new StringBuilder();
					for (int j = 0; j < fields.Length; j++)
					{
						if (fieldsCount != 0)
							strHeader.Append(FieldSplit);
						strHeader.Append(fields[j].Name);
						fieldsCount++;
					}
					os.WriteLine(strHeader.ToString());
				}
				{
					Type t = typeof(TValue);
					FieldInfo[] fields = t.GetFields();
					int fieldsCount = 0;
					StringBuilder strValue = new StringBuilder();
					for (int j = 0; j < fields.Length; j++)
					{
						if (fieldsCount != 0)
							strValue.Append(FieldSplit);
						strValue.Append(fields[j].GetValue(data).ToString());
						fieldsCount++;
					}
					os.WriteLine(strValue.ToString());
				}
				lineCount++;
			}
		}

        /// <summary>
        /// Counts the cells one record uses, so CsvUnmarsh can judge a row blank by those columns
        /// only. A Column-marked field counts its type's cells, a generic field counts the cells of
        /// its first type argument, and any other field counts one. Example: int id, string name
        /// and a Column-marked type with two int fields give 1+1+2 = 4.
        /// </summary>
        internal static int ValidColumn(Type destType)
        {
            int valid = 0;
            FieldInfo[] fields = destType.GetFields(BindingFlags.Instance | BindingFlags.Public);
            for (int i = fields.Length - 1; i >= 0; --i)
            {
                var field = fields[i];
                if (field.IsDefined(typeof(IgnoreAttribute), true))
                    continue;
                if (field.IsDefined(typeof(ColumnAttribute), true))
                {
                    valid += ValidColumn(field.FieldType);
                }
                else if (field.FieldType.IsGenericType)
                {
                    Type[] ty = field.FieldType.GetGenericArguments();
                    valid += ValidColumn(ty[0]);
                }
                else
                {
                    ++valid;
                }
            }
            return valid;
        }

		/// <summary>
		/// Skips the first headers rows, then ignores rows whose first usefulCol cells are all
		/// empty. Each other row is deserialized with the previous record as lastValue; when
		/// DeserializeO returns that same object, the row was merged into it. Example: fields id
		/// and an ExcelX2 List of a one-string type; rows ["1","a"] then ["","b"] give one record
		/// whose list holds a and b.
		/// </summary>
		public static List<TValue> CsvUnmarsh<TValue>(List<List<string>> lines, int headers) where TValue : class
		{
            List<TValue> RecordArray = new List<TValue>();
            int usefulCol = ValidColumn(typeof(TValue));

            for (int i = headers; i < lines.Count; i++)
            {
                var line = lines[i];
                bool empty = true;
                for (int j = 0; j < line.Count && j < usefulCol; ++j)
                {
                    if (!string.IsNullOrEmpty(line[j]))
                    {
                        empty = false;
                        break;
                    }
                }
                if (!empty)
                {
                    TValue lastValue = RecordArray.Count > 0 ? RecordArray[RecordArray.Count - 1] : default(TValue);
                    TValue newValue = (TValue)DeserializeO(typeof(TValue), line, lastValue);
                    // A reference comparison: equality here means the row continued the previous
                    // record rather than creating one.
                    if (newValue != lastValue)
                    {
                        RecordArray.Add(newValue);
                    }
                }
            }
            return RecordArray;
		}
	}

    public class CSVTable<T, TKey, TValue> : ConfigTable<T,TKey,TValue>, ICSVSerializer  where T : CSVTable<T, TKey, TValue> where TValue : class, new()
    {
        
        public void Marsh(TextWriter os)
        {
            UserDefineFormatParser.CsvMarsh<TValue>(RecordList, os);
        }

        /// <summary>
        /// Converts raw file bytes to rows through the delegate assigned on CSVHelper, then parses
        /// them.
        /// </summary>
        public void UnMarsh(string filetype, byte[] bytes, int headerline)
        {
            UnMarsh(CSVHelper.linesConverter(filetype, bytes), headerline);
        }

        /// <summary>
        /// Runs once per instance: m_alreadyparse is set before RecordList is touched, so
        /// CheckInternal returns at once instead of building empty collections. It also means a
        /// second call, or a call after an accessor already loaded the table, does nothing.
        /// </summary>
        public void UnMarsh(List<List<string>> lines, int headerline)
        {
            if (m_alreadyparse)
                return;
            m_alreadyparse = true;

            // Array.Find returns the first public field marked PrimaryKey, or null when there is
            // none.
            FieldInfo primaryField = Array.Find(typeof(TValue).GetFields(BindingFlags.Instance | BindingFlags.Public), it => it.IsDefined(typeof(PrimaryKeyAttribute)));

            m_lists = UserDefineFormatParser.CsvUnmarsh<TValue>(lines, headerline);

            m_dicts = new Dictionary<TKey, TValue>(RecordList.Count);
            for (int i = 0; i < RecordList.Count; ++i)
            {
                var val = RecordList[i];
                if (primaryField != null)
                {
                    // The field value is cast to TKey by unboxing, so the field's type must be
                    // exactly TKey or this throws; a duplicate key throws from Dictionary.Add.
                    // Without a primary field the dictionary stays empty and Find(key) returns
                    // null.
                    RecordDict.Add((TKey)primaryField.GetValue(val), val);
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class DumpClassAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class DumpFieldAttribute : Attribute
    {
    }
    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class NonDumpFieldAttribute : Attribute
    {
    }


    public class ConfigTable<T,TKey,TValue> : CSingleton<T>, ITableBase where T : ConfigTable<T, TKey, TValue> where TValue : class, new()
    {
        /// <summary>
        /// Held from Read until the first accessor call, when CheckInternal reads the records from
        /// it.
        /// </summary>
        private IStream m_os;
        private ICfgSerializer m_ser;

        protected List<TValue> m_lists;
        protected Dictionary<TKey, TValue> m_dicts;
        /// <summary>
        /// Guards the single load shared by CheckInternal and CSVTable.UnMarsh: whichever runs
        /// first fills the collections, and the other does nothing.
        /// </summary>
        protected bool m_alreadyparse = false;

        public List<TValue> RecordList {
            get {
                CheckInternal();
                return m_lists;
            }
        }

        public Dictionary<TKey, TValue> RecordDict {
            get {
                CheckInternal();
                return m_dicts;
            }
        }

        public int count {
            get {
                CheckInternal();
                return RecordList.Count;
            }
        }

        public TValue First()
        {
            CheckInternal();
            // On an empty table this throws from the list indexer rather than returning null; Last
            // does the same.
            return RecordList[0];
        }

        public TValue Last()
        {
            CheckInternal();
            return RecordList[RecordList.Count-1];
        }

        /// <summary>
        /// Returns null when the key is absent, including when TValue has no PrimaryKey field.
        /// </summary>
        public TValue Find(TKey key)
        {
            CheckInternal();
            TValue value;
            value = null;
            RecordDict.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Returns the first match in load order, or null if none matches.
        /// </summary>
        public TValue Find(Predicate<TValue> match)
        {
            CheckInternal();
            for ( int i=0; i<RecordList.Count; ++i )
            {
                var cfg = RecordList[i];
                if (match(cfg))
                {
                    return cfg;
                }
            }
            return null;
        }

        public List<TValue> FindAll(Predicate<TValue> match)
        {
            CheckInternal();
            List<TValue> res = new List<TValue>();
            for (int i = 0; i < RecordList.Count; ++i)
            {
                var cfg = RecordList[i];
                if (match(cfg))
                {
                    res.Add(cfg);
                }
            }
            return res;
        }

        /// <summary>
        /// With sync false, loading waits for the first accessor call, so the stream must stay
        /// readable and in position until then. Calling Read after the table has loaded has no
        /// effect on its records, because the load flag stays set.
        /// </summary>
        public void Read(IStream os, ICfgSerializer ser, bool sync)
        {
            m_os = os;
            m_ser = ser;
            if( sync )
            {
                CheckInternal();
            }
        }

        /// <summary>
        /// Writes the record count and then each record's own serialization, the layout
        /// CheckInternal reads back.
        /// </summary>
        public void Write(IStream os, ICfgSerializer ser)
        {
            int size = RecordList.Count;
            os.WriteInt32(size);
            for (int i = 0; i < size; ++i)
            {
                (RecordList[i] as ISerializable).Write(os);
            }
        }

        public virtual void Process()
        {
        }

        /// <summary>
        /// The flag is set before reading, so the RecordList and RecordDict calls inside the loop
        /// return at once instead of loading again. Without a stream the table becomes empty and
        /// stays empty, since a later Read does not clear the flag.
        /// </summary>
        private void CheckInternal()
        {
            if (m_alreadyparse)
                return;
            m_alreadyparse = true;

            if (m_os != null)
            {
                int size = m_os.ReadInt32();
                m_lists = new List<TValue>(size);
                m_dicts = new Dictionary<TKey, TValue>(size);

                FieldInfo primaryField = Array.Find(typeof(TValue).GetFields(BindingFlags.Instance | BindingFlags.Public), it => it.IsDefined(typeof(PrimaryKeyAttribute)));
                for ( int i=0; i<size; ++i )
                {
                    var record = new TValue();
                    (record as ISerializable).Read(m_os);
                    RecordList.Add(record);
                    if (primaryField == null) continue;
                    // Keys come from the PrimaryKey field by unboxing to TKey; a duplicate key
                    // throws from Dictionary.Add.
                    RecordDict.Add((TKey)primaryField.GetValue(record), record);
                }
            }
            else
            {
                m_lists = new List<TValue>();
                m_dicts = new Dictionary<TKey, TValue>();
            }
        }
    }
}
