// Stand-in for the Facebook SDK's MiniJSON (Facebook.MiniJSON), done with System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize<object>(obj);
        }

        // Objects become Dictionary<string, object>, arrays List<object>, numbers long or double; null on bad JSON.
        public static object Deserialize(string json)
        {
            try
            {
                // A null json throws here, unlike MiniJSON, which returns null for it.
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return Value(doc.RootElement);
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
                // Duplicate keys throw here, while MiniJSON keeps the last value.
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Value).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
