// Stand-in for MiniJSON's Json.jsonDecode: parsing is handed to System.Text.Json; objects come back as Hashtable, arrays as ArrayList, whole numbers as long, other numbers as double, and invalid text as null.
using System.Collections;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object jsonDecode(string json)
        {
            try
            {
                using (var doc = JsonDocument.Parse(json))
                {
                    return Value(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Value(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var table = new Hashtable();
                    foreach (var p in e.EnumerateObject()) table[p.Name] = Value(p.Value);
                    return table;
                case JsonValueKind.Array:
                    var list = new ArrayList();
                    foreach (var item in e.EnumerateArray()) list.Add(Value(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out var l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
