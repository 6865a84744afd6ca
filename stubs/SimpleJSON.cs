// Stand-in for the SimpleJSON parser: only the members this game calls; parsing is done by System.Text.Json.
using System.Collections;
using System.Globalization;
using System.Text.Json.Nodes;
namespace SimpleJSON {
public static class JSON { public static JSONNode Parse(string s) => JSONNode.W(JsonNode.Parse(s)); }
public class JSONNode {
	internal JsonNode n;
	internal static JSONNode W(JsonNode n) => n is JsonArray ? new JSONArray { n = n } : n is JsonObject ? new JSONClass { n = n } : new JSONNode { n = n };
	public JSONNode this[string k] => W((n as JsonObject)?[k]);
	public JSONNode this[int i] => W(n is JsonArray a && i >= 0 && i < a.Count ? a[i] : null);
	public string Value => n is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToJsonString()) : "";
	public int AsInt => double.TryParse(Value, CultureInfo.InvariantCulture, out var d) ? (int)d : 0;
	public JSONArray AsArray => n == null ? new JSONArray { n = new JsonArray() } : this as JSONArray;
	public JSONClass AsObject => this as JSONClass;
	public static implicit operator string(JSONNode d) => d == null ? null : d.Value;
	public static bool operator ==(JSONNode a, object b) => a is null || a.n == null ? b is null || b is JSONNode { n: null } : ReferenceEquals(a, b);
	public static bool operator !=(JSONNode a, object b) => !(a == b);
}
public class JSONArray : JSONNode, IEnumerable {
	public IEnumerator GetEnumerator() { foreach (var x in (JsonArray)n) yield return W(x); }
}
public class JSONClass : JSONNode { }
}
