/*
 * Replacement for the third-party JSON reader that ItemDatabase uses: it hands the parsing on to
 * System.Text.Json. A string gives str, a number n, an array or object its elements in list.
 */
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    private readonly JsonElement element;

    public string str;
    public float n;
    public List<JSONObject> list = new List<JSONObject>();

    public JSONObject(string text) : this(JsonDocument.Parse(text).RootElement)
    {
    }

    private JSONObject(JsonElement element)
    {
        this.element = element;
        switch (element.ValueKind)
        {
            case JsonValueKind.String: str = element.GetString(); break;
            case JsonValueKind.Number: n = element.GetSingle(); break;
            case JsonValueKind.Array: foreach (var e in element.EnumerateArray()) list.Add(new JSONObject(e)); break;
            case JsonValueKind.Object: foreach (var p in element.EnumerateObject()) list.Add(new JSONObject(p.Value)); break;
        }
    }

    // The value under key, or null when the object has none.
    public JSONObject this[string key] =>
        element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out var value) ? new JSONObject(value) : null;

    public override string ToString() => element.GetRawText();
}
