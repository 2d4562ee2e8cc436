/*
 * Writes objects to a Util.IStream as a bare sequence of values with no names or type tags, and
 * reads them back given the root type. The layout is purely positional: arrays, lists and
 * dictionaries are preceded by an Int32 count, and an object's public non-ignored fields are
 * written in name-sorted order. The writer sorts the fields on every call, while the reader builds
 * a cached name-sorted list per type in m_caches. Any difference in field set, field types or sort
 * order between the two sides shifts every value that follows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace DeBinary {
    /// <summary>
    /// 使用反射将object序列化为二进制，不过需要类型信息
    /// </summary>
    public sealed class Serializer {
        public static void Write(object obj, Util.IStream os) {
            // The root type is taken from the runtime object, so obj must not be null.
            WriteValue(obj, obj.GetType(), os);
        }

        public static object Read(Type type, Util.IStream os) {
            return ReadValue(type, os);
        }

        public static T Read<T>(Util.IStream os) {
            return (T)Read(typeof(T), os);
        }

        /// <summary>
        /// Per-type field lists used only by ReadValue; it is shared across calls and guarded by a
        /// lock there.
        /// </summary>
        static Dictionary<Type, Cache> m_caches = new Dictionary<Type, Cache>();

        class Cache {
            public Type type;
            /// <summary>
            /// Public instance fields without IgnoreAttribute, in the order ReadValue consumes
            /// them.
            /// </summary>
            public List<FieldInfo> fs = new List<FieldInfo>();

            public Cache(Type type) {
                this.type = type;
                var fs0 = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
                for (int i = 0; i < fs0.Length; ++i) {
                    var field = fs0[i];
                    if (!field.IsDefined(typeof(Util.IgnoreAttribute), true)) {
                        fs.Add(field);
                    }
                }
                // 排序，避免每次都去排序
                fs.Sort((x, y) => x.Name.CompareTo(y.Name));
            }

            public object CreateInstance() {
                return Activator.CreateInstance(type);
            }
        }

        static void WriteValue(object obj, Type type, Util.IStream os) {
            if (type == typeof(string)) {
                // A null string is written as empty, so it reads back as "" rather than null.
                os.WriteString((obj  != null) ? (string)obj : "");
            }
            else if (type == typeof(char)) {
                // char, short, bool and enums are all widened to a 4-byte Int32; bool is written
                // as 1 or 0.
                os.WriteInt32((char)obj);
            }
            else if (type == typeof(short)) {
                os.WriteInt32((short)obj);
            }
            else if (type == typeof(int)) {
                os.WriteInt32((int)obj);
            }
            else if (type == typeof(long)) {
                os.WriteInt64((long)obj);
            }
            else if (type == typeof(float)) {
                os.WriteSingle((float)obj);
            }
            else if (type == typeof(double)) {
                os.WriteDouble((double)obj);
            }
            else if (type == typeof(bool)) {
                os.WriteInt32(((bool)obj) ? 1 : 0);
            }
            else if (type.BaseType == typeof(Enum)) {
                os.WriteInt32((int)obj);
            }
            else if (type == typeof(byte[])) {
                os.WriteBytes((byte[])obj);
            }
            else if (type.IsArray) {
                var array = obj as Array;
                if (array != null) {
                    // A length prefix is followed by each element, written with the declared
                    // element type. A null array is written as count 0 and reads back as an empty
                    // array, not null.
                    os.WriteInt32(array.Length);
                    for (int i = 0; i < array.Length; ++i) {
                        WriteValue(array.GetValue(i), type.GetElementType(), os);
                    }
                }
                else {
                    os.WriteInt32(0);
                }
            }
            else if (typeof(IList).IsAssignableFrom(type)) {
                var list = obj as IList;
                if (obj != null) {
                    os.WriteInt32(list.Count);

                    // The element type comes from the first generic argument, so only generic
                    // lists carry enough type information here.
                    var argTypes = type.GetGenericArguments();
                    for (int i = 0; i < list.Count; ++i) {
                        WriteValue(list[i], argTypes[0], os);
                    }
                }
                else {
                    os.WriteInt32(0);
                }
            }
            else if (typeof(IDictionary).IsAssignableFrom(type)) {// dictionary
                var dict = obj as IDictionary;
                if (obj != null) {
                    os.WriteInt32(dict.Count);

                    var argTypes = type.GetGenericArguments();
                    // Entries follow the dictionary's enumeration order, with each key written
                    // before its value.
                    foreach (DictionaryEntry entry in dict) {
                        WriteValue(entry.Key, argTypes[0], os);
                        WriteValue(entry.Value, argTypes[1], os);
                    }
                }
                else {
                    os.WriteInt32(0);
                }
            }
            else {// object
                // Fields are chosen from the runtime type here, while ReadValue uses the declared
                // type, so a value in a field must be exactly the field's type for the stream to
                // line up. A null object is written as a default instance of the declared type,
                // like a null array or list, and reads back as that instance.
                if (obj == null)
                    obj = Activator.CreateInstance(type);
                type = obj.GetType();
                var fields0 = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
                object[] fields = fields0;
                // fields refers to the same array as fields0 through array covariance, so this
                // sort puts the loop below into the same name order as Cache.
                Array.Sort(fields, (x, y) => { return ((FieldInfo)x).Name.CompareTo(((FieldInfo)y).Name); });
                for (int i = 0; i < fields0.Length; ++i) {
                    var field = fields0[i];
                    if (!field.IsDefined(typeof(Util.IgnoreAttribute), true)) {
                        var value = field.GetValue(obj);
                        WriteValue(value, field.FieldType, os);
                    }
                }
            }
        }

        static object ReadValue(Type type, Util.IStream os) {
            if (type == typeof(string)) {
                return os.ReadString();
            }
            else if (type == typeof(char)) {
                return (char)os.ReadInt32();
            }
            else if (type == typeof(short)) {
                return (short)os.ReadInt32();
            }
            else if (type == typeof(int)) {
                return os.ReadInt32();
            }
            else if (type == typeof(long)) {
                return os.ReadInt64();
            }
            else if (type == typeof(float)) {
                return os.ReadSingle();
            }
            else if (type == typeof(double)) {
                return os.ReadDouble();
            }
            else if (type == typeof(bool)) {
                // Only exactly 1 reads back as true; any other number is false.
                return os.ReadInt32() == 1;
            }
            else if (type.BaseType == typeof(Enum)) {
                return Enum.ToObject(type, os.ReadInt32());
            }
            else if (type == typeof(byte[])) {
                return os.ReadBytes();
            }
            else if (type.IsArray || type == typeof(Array)) {
                // A negative count is rejected. Elements are read first and then copied into an
                // array of the element type.
                var len = os.ReadInt32();
                if (len < 0)
                    throw new ArgumentOutOfRangeException("len");
                var t = type.GetElementType();
                var items = new List<object>();
                for (int i = 0; i < len; ++i) {
                    items.Add(ReadValue(t, os));
                }
                var array = Array.CreateInstance(t, items.Count);
                for (int i = 0; i < items.Count; ++i) {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            else if (typeof(IList).IsAssignableFrom(type)) {
                // The list count is not range-checked; a negative value makes the loop run zero
                // times and yields an empty list.
                var len = os.ReadInt32();
                var list = (IList)Activator.CreateInstance(type);
                var argTypes = type.GetGenericArguments();
                for (int i = 0; i < len; ++i) {
                    list.Add(ReadValue(argTypes[0], os));
                }
                return list;
            }
            else if (typeof(IDictionary).IsAssignableFrom(type)) {
                var size = os.ReadInt32();
                var dict = (IDictionary)Activator.CreateInstance(type);
                var argTypes = type.GetGenericArguments();
                for (int i = 0; i < size; ++i) {
                    var k = ReadValue(argTypes[0], os);
                    var v = ReadValue(argTypes[1], os);
                    dict[k] = v;
                }
                return dict;
            }
            else {
                Cache cache;
                // Lookup, Cache construction and insertion all happen under the lock, so
                // concurrent readers build each type's cache only once.
                lock (m_caches) {
                    if (!m_caches.TryGetValue(type, out cache)) {
                        m_caches.Add(type, cache = new Cache(type));
                    }
                }
                // This needs a value type or a public parameterless constructor. For a struct, obj
                // is a box, and SetValue changes that box, which is what gets returned.
                var obj = cache.CreateInstance();
                for (int i = 0; i < cache.fs.Count; ++i) {
                    var field = cache.fs[i];
                    var value = ReadValue(field.FieldType, os);
                    field.SetValue(obj, value);
                }
                return obj;
            }
        }
    }
}
