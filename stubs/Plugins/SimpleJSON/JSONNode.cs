// Stands in for the SimpleJSON library: read access to a JSON text, parsed by System.Text.Json.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public class JSONNode
	{
		private JsonNode node;

		private JSONNode(JsonNode node)
		{
			this.node = node;
		}

		public static JSONNode Parse(string aJSON)
		{
			return new JSONNode(JsonNode.Parse(aJSON));
		}

		// A missing key gives a node whose Value is empty.
		public JSONNode this[string aKey]
		{
			get
			{
				JsonObject obj = node as JsonObject;
				JsonNode child = null;
				if (obj != null)
				{
					obj.TryGetPropertyValue(aKey, out child);
				}
				return new JSONNode(child);
			}
		}

		public string Value
		{
			get
			{
				string text;
				if (node == null)
				{
					return string.Empty;
				}
				if (node is JsonValue && node.AsValue().TryGetValue<string>(out text))
				{
					return text;
				}
				return node.ToJsonString();
			}
		}

		public static implicit operator string(JSONNode d)
		{
			return ((object)d == null) ? null : d.Value;
		}

		public override string ToString()
		{
			return (node == null) ? "null" : node.ToJsonString();
		}
	}
}
