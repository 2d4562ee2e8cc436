/*
 * Converts objects, including script-defined CuaInstance values, to JSON text and back; a plain
 * Type is handed to DeJson.Serializer.Read instead. Reading decodes the text with MiniJSON's
 * Json.jsonDecode, and ReadValue maps the resulting tree onto an IType. WriteValue appends into
 * one shared StringBuilder and takes each branch from the declared type when one is given,
 * otherwise from the runtime type. WriteString writes every string, key and Base64 blob. Unlike
 * the binary format, objects are matched by field name, so field order does not matter: missing
 * keys leave the InitObj defaults and unknown keys are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Globalization;
using Util;
using DeJson;
using MiniJSON;
using VM;

namespace CuaJson
{
    public class Serializer
    {

        /// <summary>
        /// obj must not be null, since its runtime type picks the first branch.
        /// </summary>
        public static string Write(object obj)
        {
            Type type = obj.GetType();
            StringBuilder sb = new StringBuilder();
            WriteValue(obj, type, sb);
            return sb.ToString();
        }

        public static object Read(object type, string json)
        {

            IType t = type as IType;
            if (t!=null)
            {
                // A null or empty string gives a fresh instance of the IType's Type without any
                // parsing.
                if (string.IsNullOrEmpty(json))
                {
                    return Activator.CreateInstance(t.type);
                }

                // ReadValue casts arrays and lists to IList, dictionaries to IDictionary and
                // objects to Hashtable, so it relies on the decoder producing those shapes.
                object jsonObj = Json.jsonDecode(json);
                return ReadValue(t,jsonObj);
            }
            else
            {
                return DeJson.Serializer.Read(type as Type, json);
            }

        }
        /// <summary>
        /// typeof(T) is a System.Type rather than an IType, so this generic form always goes
        /// through DeJson.Serializer.
        /// </summary>
        public static T Read<T>(string json)
        {
            return (T)Read(typeof(T), json);
        }

        static object ReadValue(IType t, object jsonValue)
        {   


              // Scalars are converted from whatever the decoder produced, so e.g. a decoded string
              // "7" becomes 7 for an int field.
              if (t.type == typeof(string))
            {
                return Convert.ToString(jsonValue);
            }
            else if (t.type == typeof(short))
            {
                return (short)Convert.ToInt32(jsonValue);
            }
            else if (t.type == typeof(int))
            {
                return Convert.ToInt32(jsonValue);
            }
            else if (t.type == typeof(long))
            {
                return Convert.ToInt64(jsonValue);
            }
            else if (t.type == typeof(float))
            {
                return Convert.ToSingle(jsonValue);
            }
            else if (t.type == typeof(double))
            {
                return Convert.ToDouble(jsonValue);
            }
            else if (t.type == typeof(bool))
            {
                return Convert.ToBoolean(jsonValue);
            }
            else if (t.type.BaseType == typeof(Enum))
            {
                // Enums accept either a name string, parsed by Enum.Parse, or a number; WriteValue
                // emits the number.
                if (jsonValue is string)
                    return Enum.Parse(t.type, (string)jsonValue);
                else
                    return Enum.ToObject(t.type, jsonValue);
            }
            else if (t.type == typeof(byte[]))
            {
                // Byte arrays travel as Base64 strings, the form WriteValue writes.
                return Convert.FromBase64String(jsonValue as string);
            }
            else if (t.IsArray)
            {
                // The array size comes from the decoded list, and each element is read with the
                // element IType.
                var value = (IList)jsonValue;
                int size = value.Count;

                var ety = (t as IArrayType).GetElementType();
                Array array = Array.CreateInstance(ety.type, size);
                for (int i = 0; i < value.Count; i++)
                {
                    var val = value[i];
                    array.SetValue(ReadValue(ety, val), i);
                }
                return array;
            }
            else
            {
                // JSON null gives a default instance for value types and null for reference types.
                if (jsonValue==null)
                {
                    return t.IsValueType ? t.InitObj() : null;
                }

                object result = t.InitObj();
                               
                // Collections and fields are filled on the value RetriveSpecifyValue returns,
                // while result as InitObj made it is returned.
                object unwrapped = CuaInstance.RetriveSpecifyValue(result);



                if (typeof(IList).IsAssignableFrom(t.type))
                {
                    var value = (IList)jsonValue;

                    for (int i = 0; i < value.Count; i++)
                    {
                        var val = value[i];
                        (unwrapped as IList).Add(ReadValue(t.gargs[0], val));
                    }
                }
                else if (typeof(IDictionary).IsAssignableFrom(t.type))
                {
                    var value = (IDictionary)jsonValue;
                    foreach (var k in value.Keys)
                    {

                        // JSON object keys are strings, so each key is converted through ReadValue
                        // with the key IType, e.g. key "5" becomes 5 for an int-keyed dictionary.
                        object key = ReadValue(t.gargs[0], k);
                        object v = ReadValue(t.gargs[1], value[k]);


                        (unwrapped as IDictionary).Add(key, v);
                    }
                }
                else
                {
                    // Only fields whose names appear as keys are set; the rest keep their InitObj
                    // values, and extra keys are ignored.
                    Hashtable values = (Hashtable)jsonValue;
                    IField[] fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
                    foreach (var f in fs)
                    {
                        if (f.IsDefined(t.env.GetType(typeof(IgnoreAttribute)), true))
                            continue;

                        if (values.ContainsKey(f.name))
                        {
                            object v = ReadValue(f.fieldType,values[f.name]);
                            f.SetValue(unwrapped, v);
                        }
                    }
                }
                
                return result;
            }
        }

        /// <summary>
        /// type is the declared type; when it is null the runtime type is used, and a null value
        /// with no type becomes the literal null.
        /// </summary>
        static void WriteValue(object obj, Type type, StringBuilder sb)
        {
            if (obj == null && type == null)
            {
                sb.Append("null");
                return;
            }

            if (type == null)
            {
                type = obj.GetType();
            }


            // With a declared type, a null string still takes this branch and writes "" instead of
            // null.
            if (type == typeof(string))
            {
                WriteString(obj as string, sb);
            }
            else if (type == typeof(short))
            {
                sb.Append(obj);
            }
            else if (type == typeof(int))
            {
                sb.Append(obj);
            }
            else if (type == typeof(long))
            {
                sb.Append(obj);
            }
            else if (type == typeof(float))
            {
                // The R format with the invariant culture always uses a dot as decimal point and
                // gives text that parses back to the same float, e.g. 0.1f gives 0.1.
                sb.Append(((float)obj).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type == typeof(double))
            {
                sb.Append(((double)obj).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type == typeof(bool))
            {
                sb.Append((bool)obj ? "true" : "false");
            }
            else if (type.BaseType == typeof(Enum))
            {
                // Enums are written as their integer value, not their name.
                sb.Append((int)obj);
            }
            else if (type == typeof(byte[]))
            {
                WriteString(obj != null ? Convert.ToBase64String(obj as byte[]) : null, sb);
            }
            else if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                sb.Append("[");
                if (obj != null)
                {
                    var list = obj as IList;
                     
                    // comma is true only before the first item, so each later item gets a
                    // separator first, e.g. [1,2] gets one comma.
                    bool comma = true;
                    for (int i = 0; i < list.Count; i++)
                    {
                        object listobj = list[i];
                        if (!comma)
                            sb.Append(",");

                        // Items use their runtime type; a null item has no type and writes null.
                        WriteValue(listobj, listobj!=null?listobj.GetType():null, sb);
                        comma = false;
                    }
                }
                sb.Append("]");
            }
            else if (typeof(IDictionary).IsAssignableFrom(type))
            {
                sb.Append("{");
                if (obj != null)
                {
                    var dict = obj as IDictionary;
 
                    bool comma = true;
                    foreach (DictionaryEntry item in dict)
                    {
                        if (!comma)
                            sb.Append(",");

                        // Keys are always written as JSON strings from ToString, so an int key 5
                        // becomes "5"; ReadValue converts it back with the key type.
                        WriteString(item.Key!= null?item.Key.ToString():null, sb);
                        sb.Append(":");
                        WriteValue(item.Value, null, sb);
                        comma = false;
                    }
                }
                sb.Append("}");
            }
            else
            {
                // The unwrapped value decides the branch: a CuaInstance writes its script fields,
                // a collection is dispatched again, anything else is reflected.
                obj = CuaInstance.RetriveSpecifyValue(obj);
                CuaInstance scriptObj = obj as CuaInstance;
                if (scriptObj!=null)
                {
                    sb.Append("{");
                    var ignoreAttr = scriptObj.type.env.GetType(typeof(IgnoreAttribute));
                    // Script fields are written in GetFields order without sorting, which the
                    // name-matching reader tolerates.
                    IField[] members = scriptObj.type.GetFields(BindingFlags.Instance | BindingFlags.Public);
 
                    bool comma = true;
                    for (int i = 0; i < members.Length; i++)
                    {
                        IField p = members[i];
                        if (p.IsDefined(ignoreAttr, true))
                            continue;

                        if (!comma)
                            sb.Append(",");

                        WriteString(p.name, sb);
                        sb.Append(":");
                        WriteValue(p.GetValue(obj), null, sb);
                        comma = false;
                    }
                    sb.Append("}");
                }
                else if (obj is Array || obj is IList || obj is IDictionary)
                {
                    // Passing null as type makes the recursive call pick the array, list or
                    // dictionary branch from the runtime type.
                    WriteValue(obj, null, sb);
                }
                else
                {
                    sb.Append("{");
                    // A null value here writes an empty object {}.
                    if (obj!=null)
                    {
                        FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
                   
                        bool comma = true;
                        for (int i = 0; i < fields.Length; i++)
                        {
                            FieldInfo p = fields[i];
                            if (p.IsDefined(typeof(IgnoreAttribute),true))
                                continue;

                            if (!comma)
                                sb.Append(",");

                            WriteString(p.Name, sb);
                            sb.Append(":");
                            // Plain fields pass their declared FieldType, so a null string or list
                            // field still writes "" or [] rather than null.
                            WriteValue(p.GetValue(obj), p.FieldType, sb);
                            comma = false;
                        }
                    }

                    sb.Append("}");
                }
            }    
        }


        /// <summary>
        /// Always writes a quoted string; null becomes "".
        /// </summary>
        static void WriteString(string str, StringBuilder sb)
        {
            sb.Append('\"');
            if (str!=null)
            {
                for (int i = 0; i < str.Length; i++)
                {
                    var c = str[i];
                    switch (c)
                    {
                        case '\"':
                            sb.Append("\\\"");
                            break;
                        case '\\':
                            sb.Append("\\\\");
                            break;
                        case '\b':
                            sb.Append("\\b");
                            break;
                        case '\f':
                            sb.Append("\\f");
                            break;
                        case '\n':
                            sb.Append("\\n");
                            break;
                        case '\r':
                            sb.Append("\\r");
                            break;
                        case '\t':
                            sb.Append("\\t");
                            break;
                        default:

                            int codepoint = Convert.ToInt32(c);
                            if ((codepoint >= 32) && (codepoint <= 126))
                            {
                                sb.Append(c);
                            }
                            else
                            {
                                sb.Append("\\u");
                                sb.Append(codepoint.ToString("x4"));
                            }
                            break;
                    }
                }
            }
            sb.Append('\"');
        }
    }
}
