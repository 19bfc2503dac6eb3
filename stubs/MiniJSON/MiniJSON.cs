// Stand-in for the MiniJSON plugin: JSON to Hashtable/ArrayList, done with System.Text.Json.
using System.Collections;
using System.Text.Json;

public class MiniJSON
{
    // Objects become Hashtable, arrays ArrayList, numbers double; null on bad JSON.
    public static object jsonDecode(string json)
    {
        try
        {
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
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty p in e.EnumerateObject())
                    table[p.Name] = Value(p.Value);
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in e.EnumerateArray())
                    list.Add(Value(item));
                return list;
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number: return e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }
}
