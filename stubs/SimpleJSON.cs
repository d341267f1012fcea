// Replacement for the SimpleJSON script: JSON.Parse and the node members the scripts call, the
// parsing handed to System.Text.Json. A missing key or index gives an empty node (Value "", AsInt 0).
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (var document = JsonDocument.Parse(aJSON))
                return new JSONNode(document.RootElement.Clone());
        }
    }

    public class JSONNode
    {
        private readonly JsonElement? element;

        internal JSONNode(JsonElement? element)
        {
            this.element = element;
        }

        private JsonValueKind Kind
        {
            get { return element.HasValue ? element.Value.ValueKind : JsonValueKind.Undefined; }
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement value;
                // A key on a node that is not an object, such as a string or a number, gives an
                // empty node here; in SimpleJSON the base indexer of such a node returns null, so
                // reading its Value throws.
                return new JSONNode(Kind == JsonValueKind.Object && element.Value.TryGetProperty(aKey, out value) ? value : (JsonElement?)null);
            }
        }

        public JSONNode this[int aIndex]
        {
            get { return new JSONNode(aIndex >= 0 && aIndex < Count && Kind == JsonValueKind.Array ? element.Value[aIndex] : (JsonElement?)null); }
        }

        public int Count
        {
            get
            {
                if (Kind == JsonValueKind.Array)
                    return element.Value.GetArrayLength();
                return Kind == JsonValueKind.Object ? element.Value.EnumerateObject().Count() : 0;
            }
        }

        public string Value
        {
            get
            {
                switch (Kind)
                {
                    case JsonValueKind.String: return element.Value.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                    case JsonValueKind.Null: return element.Value.GetRawText();
                    default: return "";
                }
            }
        }

        public float AsFloat
        {
            get
            {
                float value;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
            }
        }

        public int AsInt
        {
            get
            {
                double value;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? (int)value : 0;
            }
        }
    }
}
