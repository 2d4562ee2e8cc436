/*
 * Writes objects, including script-defined CuaInstance objects, to an IStream as positional values
 * with no names or tags, and reads them back given an IType; anything that is not an IType goes to
 * DeBinary.Serializer.Read instead. WriteValue takes the branch from the runtime type of a
 * non-null value and uses the passed declared type only for nulls. It recurses into array
 * elements, list items, dictionary entries and public fields. ReadValue walks the same order from
 * the IType side, creating objects with InitObj and filling the value that
 * CuaInstance.RetriveSpecifyValue returns for them. Fields are written in name order and read
 * through a per-IType Cache sorted the same way, so both sides must agree on field set, types and
 * order or every later value is misread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;


using Util;
using DeBinary;
using VM;

namespace CuaBinary
{
    public sealed class Serializer
    {
     

        /// <summary>
        /// The root is written with no declared type, so its branch is chosen from obj's runtime
        /// type alone.
        /// </summary>
        public static void Write(object obj, IStream os)
        {
            WriteValue(obj, null, os);
        }

         /// <summary>
         /// type may be an IType or a System.Type; anything that is not an IType is passed on after
         /// an as Type cast.
         /// </summary>
         public static object Read(object type, IStream os)
        {

            if (type as IType== null)
                return DeBinary.Serializer.Read(type as Type, os);

            return ReadValue(type as IType, os);
        }
        private static void WriteValue(object obj, Type type, IStream os)
        {  
            // A non-null value always uses its runtime type, overriding the declared one, so the
            // declared type matters only for nulls, e.g. a null string field is written as an
            // empty string.
            if (obj != null)
            {
                type = obj.GetType();
            }


            if (type ==  typeof(string))
            {
                string str = obj as string;
                os.WriteString(str != null ? str : string.Empty);
            }
            else if (type == typeof(System.Char))
            {
                // char, short, bool and enums are widened to a four-byte Int32, and ReadValue
                // narrows them back.
                os.WriteInt32((System.Char)obj);
            }
            else if (type == typeof(short))
            {
                os.WriteInt32((short)obj);
            }
            else if (type == typeof(int))
            {
                os.WriteInt32((int)obj);
            }
            else if (type == typeof(long))
            {
                os.WriteInt64((long)obj);
            }
            else if (type == typeof(float))
            {
                os.WriteSingle((float)obj);
            }
            else if (type == typeof(double))
            {
                os.WriteDouble((double)obj);
            }
            else if (type == typeof(bool))
            {
                // true is written as 1 and false as 0.
                os.WriteInt32((bool)obj ? 1 : 0);
            }
            else if (type.BaseType ==typeof(Enum))
            {
                os.WriteInt32((int)obj);
            }
            else if (type ==typeof(byte[]))
            {
                os.WriteBytes(obj as byte[]);
            }
            else
            {
                // A value that RetriveSpecifyValue maps to another object is written as that
                // object, with the branch below chosen from the new object's runtime type.
                var unwrapped = CuaInstance.RetriveSpecifyValue(obj);
                if (obj != unwrapped)
                {
                    obj = unwrapped;
                    type = unwrapped.GetType();
                }

                if (type.IsArray)
                {
                    if (obj != null)
                    {
                        Array array = (Array)obj;
                        // A length prefix comes first, then each element, e.g. new int[]{3,5}
                        // writes Int32 2, Int32 3, Int32 5; the element type is only the fallback
                        // for null elements.
                        os.WriteInt32(array.Length);

                        Type elementType = array.GetType().GetElementType();
                        for (int i = 0; i < array.Length; i++)
                        {
                            WriteValue(array.GetValue(i), elementType, os);
                        }
                    }
                    else
                    {
                        // A null array is written as count 0, so it reads back as an empty array,
                        // not null.
                        os.WriteInt32(0); 
                    }
                }
                else if (typeof(IList).IsAssignableFrom(type))
                {
                    if (obj != null)
                    {
                        IList list = (IList)obj;
                        os.WriteInt32(list.Count);

                                             
                        // The first generic argument is the declared type for each item, which
                        // only matters for null items.
                        Type[] argTypes = type.GetGenericArguments();
                        for (int i = 0; i < list.Count; i++)
                        {
                            WriteValue(list[i], argTypes[0], os);
                        }
                    }
                    else
                    {
                        os.WriteInt32(0);
                    }
                }
                else if (typeof(IDictionary).IsAssignableFrom(type))
                {
                    if (obj != null)
                    {
                        IDictionary dictionary = (IDictionary)obj;
                        os.WriteInt32(dictionary.Count);

                        Type[] argTypes = type.GetGenericArguments();
                        // Entries follow the dictionary's enumeration order, each key written
                        // before its value.
                        foreach (DictionaryEntry de in dictionary)
                        {
                            WriteValue(de.Key, argTypes[0], os);
                            WriteValue(de.Value, argTypes[1], os);
                        }
                    }
                    else
                    {
                        os.WriteInt32(0);
                    }
                }
                else
                {
                    CuaInstance scriptObj = obj as CuaInstance;
                    if (scriptObj!=null)
                    {
                        List<IField> fs = new List<IField>();
                        // Fields come from the CuaInstance's script type, and the ignore marker is
                        // IgnoreAttribute as resolved in that type's environment, the same test
                        // Cache uses.
                        IField[] members = scriptObj.type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                        foreach (var item in members)
                        {
                            if (item.IsDefined(scriptObj.type.env.GetType(typeof(IgnoreAttribute)), true))
                                continue;
                            fs.Add(item);
                        }
                        // Name order must match Cache, which sorts with the same comparison,
                        // because ReadValue consumes fields in that order.
                        fs.Sort((x, y) => (x.name.CompareTo(y.name)));

                        foreach (var item in fs)
                        {

                            object v = item.GetValue(obj);
                            WriteValue(v, item.fieldType.type, os);
                        }


                    }
                    else
                    {
                        // A null plain object is replaced by a default instance, so its fields are
                        // still written and the reader gets a default object rather than null.
                        if (obj == null) obj = Activator.CreateInstance(type);
                        FieldInfo[] fs = type.GetFields(BindingFlags.Instance | BindingFlags.Public);

                        // Ignored fields are skipped after sorting, which leaves the relative
                        // order of the rest unchanged.
                        Array.Sort(fs, (x, y) => (x.Name.CompareTo(y.Name)));
                        for (int i = 0; i < fs.Length; i++)
                        {
                            FieldInfo f = fs[i];
                            if (f.IsDefined(typeof(IgnoreAttribute), true))
                            {
                                continue;
                            }
                            object value = f.GetValue(obj);
                            WriteValue(value, f.FieldType, os);
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Field lists per IType, built on the first read of that type and shared by all later
        /// ReadValue calls through the lock below.
        /// </summary>
        static Dictionary<IType, Cache> m_caches = new Dictionary<IType, Cache>();
        /// <summary>
        /// Each branch must consume exactly what the matching WriteValue branch produced, because
        /// the stream carries no markers.
        /// </summary>
        static object ReadValue(IType t, IStream os)
        {
            if (t.type == typeof(string))
            {
                return os.ReadString();
            }
            else if (t.type == typeof(System.Char))
            {
                return (System.Char)os.ReadInt32();
            }
            else if (t.type == typeof(short))
            {
                return (short)os.ReadInt32();
            }
            else if (t.type == typeof(int))
            {
                return os.ReadInt32();
            }
            else if (t.type == typeof(long))
            {
                return os.ReadInt64();
            }
            else if (t.type == typeof(float))
            {
                return os.ReadSingle();
            }
            else if (t.type == typeof(double))
            {
                return os.ReadDouble();
            }
            else if (t.type == typeof(bool))
            {
                // Only exactly 1 reads back as true; any other number is false.
                return os.ReadInt32() == 1 ? true : false;
            }
            else if (t.type.BaseType == typeof(Enum))
            {
                return Enum.ToObject(t.type, os.ReadInt32());
            }
            else if (t.type == typeof(byte[]))
            {
                return os.ReadBytes();
            }
            else if (t.IsArray)
            {
                // The count is not range-checked here; Array.CreateInstance rejects a negative
                // size.
                int size = os.ReadInt32();
                var ety = (t as IArrayType).GetElementType();
                Array array = Array.CreateInstance(ety.type, size);
                for (int i = 0; i < size; i++)
                {
                    array.SetValue(ReadValue(ety, os), i);
                }
                return array;
            }
            else
            {
                // InitObj creates the instance, RetriveSpecifyValue gives the object whose
                // contents are filled, and result as InitObj made it is what gets returned.
                object result = t.InitObj();

             
                var   unwrapped = CuaInstance.RetriveSpecifyValue(result);
                

                // Items and entries are read with the ITypes in gargs, so nested values keep their
                // full IType through the recursion.
                if (typeof(IList).IsAssignableFrom(t.type))
                {
                    int size = os.ReadInt32();

                    for (int i = 0; i < size; i++)
                    {
                        (unwrapped as IList).Add(ReadValue(t.gargs[0], os));
                    }

                }
                else if (typeof(IDictionary).IsAssignableFrom(t.type))
                {
                    int size = os.ReadInt32();

                    for (int i = 0; i < size; i++)
                    {
                        object key = ReadValue(t.gargs[0], os);
                        object value = ReadValue(t.gargs[1], os);
                        (unwrapped as IDictionary).Add(key, value);
                    }
                }
                else
                {
                    Cache cache;
                    // Lookup, Cache construction and insertion all happen under the lock, so
                    // concurrent readers build each IType's cache only once.
                    lock (m_caches)
                    {
                        if (!m_caches.TryGetValue(t, out cache))
                        {
                            m_caches.Add(t, cache = new Cache(t));
                        }
                    }
                    // Fields are read in the Cache's name order, matching the sorted order the
                    // writer used.
                    for (int i = 0; i < cache.fs.Count; i++)
                    {
                        IField f = cache.fs[i];
                        object value = ReadValue(f.fieldType, os);
                        f.SetValue(unwrapped, value);
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Public instance fields of an IType, minus those carrying the environment's
        /// IgnoreAttribute, sorted by name once so reads need not sort each time.
        /// </summary>
        class Cache
        {
            public Cache(IType type)
            {
                this.type = type;
                IField[] members = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                for (int i = 0; i < members.Length; i++)
                {
                    IField p = members[i];
                    if (p.IsDefined(type.env.GetType(typeof(IgnoreAttribute)),true))
                        continue;
                    fs.Add(p);
                }
                fs.Sort((x, y) => (x.name.CompareTo(y.name)));
            }
            public List<IField> fs = new List<IField>();
            public IType type;
        }


    }



}
