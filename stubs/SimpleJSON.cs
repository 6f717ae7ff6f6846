// Stand-in for the SimpleJSON library, which no registry serves: the members the scripts call,
// with the parsing handed on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text) => new JSONNode(JsonNode.Parse(text));
    }

    public class JSONNode
    {
        protected readonly JsonNode node;
        public JSONNode(JsonNode node) { this.node = node; }

        public JSONNode this[string key] => new JSONNode(node is JsonObject o ? o[key] : null);
        public string Value => node is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToJsonString()) : "";
        public JSONArray AsArray => node is JsonArray ? new JSONArray(node) : null;
    }

    public class JSONArray : JSONNode
    {
        public JSONArray(JsonNode node) : base(node) { }
        public IEnumerable<JSONNode> Childs => node.AsArray().Select(n => new JSONNode(n));
    }
}
