// Stand-in for JSONObject (third-party plug-in): one parsed JSON value, over System.Text.Json.
// str holds a string's raw content as written between its quotes (escapes are not decoded; the
// caller decodes them). An object keeps its field names in keys and their values in list; an array
// keeps its items in list. maxDepth is accepted and not applied.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    private static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

    public string str;
    public List<string> keys;
    public List<JSONObject> list;

    public JSONObject(string text, int maxDepth = -2)
    {
        using (var doc = JsonDocument.Parse(text, Options))
            Fill(doc.RootElement);
    }

    private JSONObject(JsonElement e) { Fill(e); }

    public bool IsArray { get; private set; }

    public bool HasField(string name) { return keys != null && keys.Contains(name); }

    /// <summary> The first field with that name, or null. </summary>
    public JSONObject GetField(string name)
    {
        int i = keys == null ? -1 : keys.IndexOf(name);
        return i < 0 ? null : list[i];
    }

    private void Fill(JsonElement e)
    {
        IsArray = e.ValueKind == JsonValueKind.Array;
        if (e.ValueKind == JsonValueKind.String)
        {
            var raw = e.GetRawText();
            str = raw.Substring(1, raw.Length - 2);
        }
        else if (e.ValueKind == JsonValueKind.Object)
        {
            keys = new List<string>();
            list = new List<JSONObject>();
            foreach (var p in e.EnumerateObject())
            {
                keys.Add(p.Name);
                list.Add(new JSONObject(p.Value));
            }
        }
        else if (IsArray)
        {
            list = new List<JSONObject>();
            foreach (var item in e.EnumerateArray())
                list.Add(new JSONObject(item));
        }
    }
}
