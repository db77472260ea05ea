// Stand-in for the JSONObject library (global JSONObject class), handing on to System.Text.Json.
using System.Text.Json.Nodes;

/// <summary>A parsed JSON value; fields of an object by name.</summary>
public class JSONObject
{
    readonly JsonNode _node;

    /// <summary>Parses the text; invalid JSON throws.</summary>
    public JSONObject(string json) : this(JsonNode.Parse(json)) { }
    JSONObject(JsonNode node) { _node = node; }

    public bool HasField(string name) => _node is JsonObject o && o.ContainsKey(name);
    /// <summary>The named field of an object, or null.</summary>
    public JSONObject GetField(string name) => _node is JsonObject o && o.TryGetPropertyValue(name, out var v) ? new JSONObject(v) : null;
    public JSONObject this[string name] => GetField(name);

    /// <summary>The value of a JSON true/false; false for anything else.</summary>
    public bool b => _node is JsonValue v && v.TryGetValue(out bool x) && x;
    /// <summary>The value of a JSON number, truncated; 0 for anything else.</summary>
    public long i => _node is JsonValue v && v.TryGetValue(out double x) ? (long)x : 0;
    /// <summary>The value of a JSON string; null for anything else.</summary>
    public string str => _node is JsonValue v && v.TryGetValue(out string x) ? x : null;
}
