// Stand-in for the SimpleJSON library's JSON entry point: parses text into a JSONNode tree.
// The parsing itself is done by System.Text.Json (JsonDocument); the tree is SimpleJSON's own node classes.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        private static readonly JsonDocumentOptions Options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        /// <summary>Empty or blank text gives an empty node that compares equal to null; malformed text throws.</summary>
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return new JSONLazyNode();
            }
            using (JsonDocument document = JsonDocument.Parse(text, Options))
            {
                return ToNode(document.RootElement);
            }
        }

        private static JSONNode ToNode(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONClass();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        obj.Add(property.Name, ToNode(property.Value));
                    }
                    return obj;
                case JsonValueKind.Array:
                    var array = new JSONArray();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        array.Add(ToNode(item));
                    }
                    return array;
                case JsonValueKind.String:
                    return new JSONData(element.GetString());
                case JsonValueKind.Number:
                    return new JSONData(element.GetRawText(), JSONData.Kind.Number);
                case JsonValueKind.True:
                    return new JSONData("true", JSONData.Kind.Boolean);
                case JsonValueKind.False:
                    return new JSONData("false", JSONData.Kind.Boolean);
                default:
                    return new JSONData("", JSONData.Kind.Null);
            }
        }
    }
}
