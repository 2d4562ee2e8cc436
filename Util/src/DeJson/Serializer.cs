/*
 * Converts objects to JSON text and back by reflecting over their public instance fields. Write
 * walks a value recursively into a StringBuilder and picks a branch from the declared or runtime
 * type. Read passes the text to MiniJSON's jsonDecode, and ReadValue then rebuilds the requested
 * type from the decoded lists, Hashtables and scalars. Both directions skip fields marked with
 * Util.IgnoreAttribute, so they agree on which fields exist. The caller must supply the root type
 * when reading, because the output carries no type names unless the static flag is turned on.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace DeJson {
    /// <summary>
    /// 使用反射将object序列化为Json或从json解析，不过需要类型信息
    /// </summary>
    public class Serializer {
        /// <summary>
        /// 默认情况下NIL会忽略掉类型信息。不过，你可以设置为true包含类型信息
        /// </summary>
        static bool m_includeTypeInfoForDerivedTypes = false;

        /// <summary>
        /// 将指定的对象转化为Json字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string Write(object obj) {
            var sb = new StringBuilder();
            // A null type makes WriteValue use the runtime type of obj; a null obj with a null
            // type emits nothing, so Write(null) returns an empty string.
            WriteValue(obj, null, sb);
            return sb.ToString();
        }

        /// <summary>
        /// 将指定的Json字符流解析为对象
        /// </summary>
        /// <param name="type"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        public static object Read(Type type, string json) {
            if (!string.IsNullOrEmpty(json)) {
                var jsonValue = MiniJSON.Json.jsonDecode(json);
                return ReadValue(jsonValue, type);
            }
            else {
                // Empty or null text gives a fresh default instance, which needs a value type or a
                // public parameterless constructor.
                return Activator.CreateInstance(type);
            }
        }

        /// <summary>
        /// 将指定的Json字符流解析为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        public static T Read<T>(string json) {
            return (T)Read(typeof(T), json);
        }

        #region Deserialize

        /// <summary>
        /// 根据指定的值和类型解析对象
        /// </summary>
        /// <param name="jsonValue"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        static object ReadValue(object jsonValue, Type type) {
            // A Nullable<T> is read as its T; JSON null gives null on the object branch.
            if (jsonValue != null && Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);

            // Branch order matters: exact scalar types come first, then enums, then byte[] before
            // the general array case, arrays before IList (arrays implement IList), then
            // IDictionary, and anything else is treated as an object with fields.
            if (type == typeof(string)) {
                return Convert.ToString(jsonValue);
            }
            else if (type == typeof(byte)) {
                // Narrow integer types are read as int and then cast; in the default unchecked
                // context an out-of-range value wraps, e.g. 300 read as byte becomes 44.
                return (byte)Convert.ToInt32(jsonValue);
            }
            else if (type == typeof(sbyte)) {
                return (sbyte)Convert.ToInt32(jsonValue);
            }
            else if (type == typeof(char)) {
                return (char)Convert.ToInt32(jsonValue);
            }
            else if (type == typeof(short)) {
                return (short)Convert.ToInt32(jsonValue);
            }
            else if (type == typeof(ushort)) {
                return (ushort)Convert.ToInt32(jsonValue);
            }
            else if (type == typeof(int)) {
                return Convert.ToInt32(jsonValue);
            }
            else if (type == typeof(uint)) {
                // uint goes through Int64 so that values above int.MaxValue, such as 4000000000,
                // convert before the cast.
                return (uint)Convert.ToInt64(jsonValue);
            }
            else if (type == typeof(long)) {
                return Convert.ToInt64(jsonValue);
            }
            else if (type == typeof(ulong)) {
                return Convert.ToUInt64(jsonValue);
            }
            else if (type == typeof(float)) {
                return Convert.ToSingle(jsonValue);
            }
            else if (type == typeof(double)) {
                return Convert.ToDouble(jsonValue);
            }
            else if (type == typeof(bool)) {
                return Convert.ToBoolean(jsonValue);
            }
            else if (type.BaseType == typeof(Enum)) {
                // A name string is parsed with Enum.Parse and a number goes through Enum.ToObject;
                // the writer emits the number.
                var str = jsonValue as string;
                if (str != null)
                    return Enum.Parse(type, str);
                else
                    return Enum.ToObject(type, jsonValue);
            }
            else if (type == typeof(byte[])) {
                // byte[] is expected as a Base64 string, matching how WriteValue emits it.
                return Convert.FromBase64String(jsonValue as string);
            }
            else if (type.IsArray) {
                var list = (IList)jsonValue;
                int count = list.Count;
                var elementType = type.GetElementType();
                var array = Array.CreateInstance(elementType, count);
                for (int i = 0; i < list.Count; ++i) {
                    var item = list[i];
                    array.SetValue(ReadValue(item, elementType), i);
                }
                return array;
            }
            else if (typeof(IList).IsAssignableFrom(type)) {
                // A JSON value that is not a list leaves the new collection empty; the element
                // type comes from the first generic argument, so this needs a generic type such as
                // List<int>.
                var list = (IList)Activator.CreateInstance(type);
                if (jsonValue is IList) {
                    var jsonList = (IList)jsonValue;
                    var argTypes = type.GetGenericArguments();
                    for (int i = 0; i < jsonList.Count; ++i) {
                        var item = jsonList[i];
                        list.Add(ReadValue(item, argTypes[0]));
                    }
                }
                return list;
            }
            else if (typeof(IDictionary).IsAssignableFrom(type)) {
                var map = (IDictionary)Activator.CreateInstance(type);
                if (jsonValue is IDictionary) {
                    var jsonMap = (IDictionary)jsonValue;
                    var argTypes = type.GetGenericArguments();
                    foreach (var key in jsonMap.Keys) {
                        // Keys arrive as the strings of a JSON object and are converted to the key
                        // type, e.g. "5" becomes int 5; a repeated converted key overwrites the
                        // earlier entry through the indexer.
                        var k = ReadValue(key, argTypes[0]);
                        var v = ReadValue(jsonMap[key], argTypes[1]);
                        map[k] = v;
                    }
                }
                return map;
            }
            else {// object
                if (jsonValue == null) {
                    // JSON null becomes the default instance for a value type and null for a
                    // reference type.
                    if (type.IsValueType)
                        return Activator.CreateInstance(type);
                    else
                        return null;
                }
                else {
                    // A non-null object value must be the Hashtable form of a JSON object. Fields
                    // absent from it keep whatever the constructor set, and keys with no matching
                    // public field are ignored.
                    var json = (Hashtable)jsonValue;
                    var obj = Activator.CreateInstance(type);
                    var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
                    foreach (var field in fields) {
                        if (field.IsDefined(typeof(Util.IgnoreAttribute), true))
                            continue;

                        if (json.ContainsKey(field.Name)) {
                            var value = ReadValue(json[field.Name], field.FieldType);
                            field.SetValue(obj, value);
                        }
                    }
                    return obj;
                }
            }
        }

        #endregion

        #region Serialize

        static void WriteValue(object obj, Type type, StringBuilder sb) {
            // With no value and no declared type, there is nothing to choose a branch from.
            if (obj == null && type == null)
                return;


            // A Nullable<T> is written as its value, or as null when it has none.
            if (obj == null && type != null && Nullable.GetUnderlyingType(type) != null) {
                sb.Append("null");
                return;
            }
            if (type == null || Nullable.GetUnderlyingType(type) != null)
                type = obj.GetType();

            if (type == typeof(string)) {
                WriteString(obj as string, sb);
            }
            else if (type == typeof(byte) || type == typeof(sbyte) ||
                     type == typeof(char) ||
                     type == typeof(short) || type == typeof(ushort) ||
                     type == typeof(int) || type == typeof(uint) ||
                     type == typeof(long) || type == typeof(ulong)) {
                // A char is written as its code, the number ReadValue converts back.
                sb.Append(type == typeof(char) ? (int)(char)obj : obj);
            }
            else if (type == typeof(float)) {
                // The "R" round-trip format with the invariant culture always uses '.' as the
                // decimal point and parses back to the same value.
                sb.Append(((float)obj).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type == typeof(double)) {
                sb.Append(((double)obj).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type == typeof(bool)) {
                sb.Append((bool)obj ? "true" : "false");
            }
            else if (type.BaseType == typeof(Enum)) {
                // Enums are written as numbers; the unboxing cast needs the enum's underlying type
                // to be int.
                sb.Append((int)obj);
            }
            else if (type == typeof(byte[])) {
                WriteString(Convert.ToBase64String(obj as byte[]), sb);
            }
            else if (type.IsArray || typeof(IList).IsAssignableFrom(type)) {
                sb.Append("[");
                if (obj != null) {
                    var list = obj as IList;
                    bool first = true;
                    for (int i = 0; i < list.Count; ++i) {
                        var item = list[i];
                        if (!first) {
                            sb.Append(",");
                        }

                        // A null element is written as JSON null.
                        if (item != null)
                            WriteValue(item, item.GetType(), sb);
                        else
                            sb.Append("null");

                        first = false;
                    }
                }
                sb.Append("]");
            }
            else if (typeof(IDictionary).IsAssignableFrom(type)) {// dictionary
                sb.Append("{");
                if (obj != null) {
                    bool first = true;
                    var dict = (obj as IDictionary).GetEnumerator();
                    while (dict.MoveNext()) {
                        if (!first) {
                            sb.Append(",");
                        }

                        // Keys are always written as quoted strings from ToString, because JSON
                        // object keys are strings; ReadValue converts them back to the key type.
                        WriteString(dict.Key != null ? dict.Key.ToString() : null, sb);
                        sb.Append(":");
                        if (dict.Value != null)
                            WriteValue(dict.Value, dict.Value.GetType(), sb);
                        else
                            sb.Append("null");

                        first = false;
                    }
                }
                sb.Append("}");
            }
            else {// object
                sb.Append("{");
                if (obj != null) {
                    // The runtime type is used so that a derived instance stored in a base-typed
                    // field writes all of its own fields.
                    type = obj.GetType();// use real type

                    bool first = true;

                    // 只有父类不是Object的才需要type字段
                    if (m_includeTypeInfoForDerivedTypes) {
                        var baseType = type.BaseType;
                        if (baseType != null && baseType != typeof(object)) {
                            WriteString("$dotNetType", sb);
                            sb.Append(":");
                            WriteString(type.FullName, sb);
                        }
                    }

                    var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
                    foreach (var field in fields) {
                        if (field.IsDefined(typeof(Util.IgnoreAttribute), true))
                            continue;

                        if (!first) {
                            sb.Append(",");
                        }

                        WriteString(field.Name, sb);
                        sb.Append(":");
                        // The declared field type is passed so that a null field still picks a
                        // branch: a null string writes "", a null list "[]" and a null class "{}".
                        // Reading "{}" back yields an instance with default fields, not null.
                        WriteValue(field.GetValue(obj), field.FieldType, sb);

                        first = false;
                    }
                }
                sb.Append("}");
            }
        }

        static void WriteString(string str, StringBuilder sb) {
            // A null string is written as "".
            sb.Append('"');

            if (str != null) {
                for (int i = 0; i < str.Length; ++i) {
                    var c = str[i];
                    switch (c) {
                        case '"':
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
                            if ((codepoint >= 32) && (codepoint <= 126)) {
                                sb.Append(c);
                            }
                            else {
                                sb.Append("\\u");
                                sb.Append(codepoint.ToString("x4"));
                            }
                            break;
                    }
                }
            }

            sb.Append('"');
        }

        #endregion
    }
}
