// Stand-in for the SimpleJSON parser: only the members this game calls; parsing is done by System.Text.Json.
using System.Collections;
using System.Globalization;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string json) => JSONNode.Wrap(JsonNode.Parse(json));
	}

	public class JSONNode
	{
		internal JsonNode node;

		internal static JSONNode Wrap(JsonNode node)
		{
			if (node is JsonArray)
				return new JSONArray { node = node };
			if (node is JsonObject)
				return new JSONClass { node = node };
			return new JSONNode { node = node };
		}

		public JSONNode this[string key] => Wrap((node as JsonObject)?[key]);

		public JSONNode this[int index] => Wrap(node is JsonArray array && index >= 0 && index < array.Count ? array[index] : null);

		public string Value
		{
			get
			{
				if (node is not JsonValue value)
					return "";
				return value.TryGetValue(out string text) ? text : value.ToJsonString();
			}
		}

		public int AsInt => double.TryParse(Value, CultureInfo.InvariantCulture, out var number) ? (int)number : 0;

		public JSONArray AsArray => node == null ? new JSONArray { node = new JsonArray() } : this as JSONArray;

		public JSONClass AsObject => this as JSONClass;

		public static implicit operator string(JSONNode jsonNode) => jsonNode == null ? null : jsonNode.Value;

		public static bool operator ==(JSONNode jsonNode, object other)
		{
			if (jsonNode is null || jsonNode.node == null)
				return other is null || other is JSONNode { node: null };
			return ReferenceEquals(jsonNode, other);
		}

		public static bool operator !=(JSONNode jsonNode, object other) => !(jsonNode == other);
	}

	public class JSONArray : JSONNode, IEnumerable
	{
		public IEnumerator GetEnumerator()
		{
			foreach (var element in (JsonArray)node)
				yield return Wrap(element);
		}
	}

	public class JSONClass : JSONNode { }
}
