// Stand-in for SimpleJSON's JSONNode (the game ships SimpleJSON.JSON itself): a read-only JSON tree parsed
// with System.Text.Json. Indexing a missing key or index gives an empty node (Value "", no children).
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly JsonElement element;
        private readonly bool exists;

        private JSONNode(JsonElement element, bool exists)
        {
            this.element = element;
            this.exists = exists;
        }

        private static readonly JSONNode missing = new JSONNode(default(JsonElement), false);

        public static JSONNode Parse(string aJSON)
        {
            using (var doc = JsonDocument.Parse(aJSON))
            {
                return new JSONNode(doc.RootElement.Clone(), true);
            }
        }

        private JsonValueKind Kind
        {
            get { return exists ? element.ValueKind : JsonValueKind.Undefined; }
        }

        /// <summary>
        /// Read only here; SimpleJSON's indexers also set values, adding missing keys.
        /// </summary>
        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement child;
                if (Kind == JsonValueKind.Object && aKey != null && element.TryGetProperty(aKey, out child))
                {
                    return new JSONNode(child, true);
                }
                return missing;
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                if (Kind == JsonValueKind.Array && aIndex >= 0 && aIndex < element.GetArrayLength())
                {
                    return new JSONNode(element[aIndex], true);
                }
                return missing;
            }
        }

        /// <summary>Elements of an array, or values of an object.</summary>
        public IEnumerable<JSONNode> Children
        {
            get
            {
                if (Kind == JsonValueKind.Array)
                {
                    foreach (var child in element.EnumerateArray())
                    {
                        yield return new JSONNode(child, true);
                    }
                }
                else if (Kind == JsonValueKind.Object)
                {
                    foreach (var property in element.EnumerateObject())
                    {
                        yield return new JSONNode(property.Value, true);
                    }
                }
            }
        }

        public int Count
        {
            get
            {
                if (Kind == JsonValueKind.Array)
                {
                    return element.GetArrayLength();
                }
                if (Kind == JsonValueKind.Object)
                {
                    int count = 0;
                    foreach (var property in element.EnumerateObject())
                    {
                        count++;
                    }
                    return count;
                }
                return 0;
            }
        }

        /// <summary>The text of a string, number or literal; "" for objects, arrays and missing nodes.</summary>
        public string Value
        {
            get
            {
                switch (Kind)
                {
                    case JsonValueKind.String:
                        return element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                    case JsonValueKind.Null:
                        return element.GetRawText();
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>The node as JSON text ("" for a missing node).</summary>
        public override string ToString()
        {
            return exists ? element.GetRawText() : string.Empty;
        }

        /// <summary>
        /// A missing node converts to "" and a JSON null to "null" here; in SimpleJSON both equal
        /// null, so each converts to null.
        /// </summary>
        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }
    }
}
