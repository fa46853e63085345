// Stand-in for the SimpleJSON library's JSONNode: the base of every node in a parsed tree.
// A missing key or index reads as an empty node (Value "", AsInt 0, Count 0) that compares equal to null.
using System;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        private static readonly JsonSerializerOptions StringOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public virtual JSONNode this[string key]
        {
            get { return new JSONLazyNode(); }
            set { throw new InvalidOperationException("Not a JSON object."); }
        }

        public virtual JSONNode this[int index]
        {
            get { return new JSONLazyNode(); }
            set { throw new InvalidOperationException("Not a JSON array."); }
        }

        public virtual string Value
        {
            get { return ""; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        /// <summary>Whole numbers parse directly; a fractional number is truncated; anything else is 0.</summary>
        public int AsInt
        {
            get
            {
                int result;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                {
                    return result;
                }
                double number;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    return (int)number;
                }
                return 0;
            }
        }

        public float AsFloat
        {
            get
            {
                float result;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
            }
        }

        /// <summary>This node if it is an array, else a new empty array, so a foreach over it does nothing.</summary>
        public virtual JSONArray AsArray
        {
            get { return new JSONArray(); }
        }

        /// <summary>This node if it is an object, else null.</summary>
        public virtual JSONClass AsObject
        {
            get { return null; }
        }

        /// <summary>True for a missing key or index and for a JSON null.</summary>
        internal virtual bool IsNullLike
        {
            get { return false; }
        }

        public static JSONNode Parse(string text)
        {
            return JSON.Parse(text);
        }

        internal static string Quote(string text)
        {
            return JsonSerializer.Serialize(text, StringOptions);
        }

        public static implicit operator string(JSONNode node)
        {
            return ReferenceEquals(node, null) ? null : node.Value;
        }

        public static bool operator ==(JSONNode node, object other)
        {
            bool nodeIsNull = ReferenceEquals(node, null) || node.IsNullLike;
            bool otherIsNull = other == null || (other is JSONNode otherNode && otherNode.IsNullLike);
            if (nodeIsNull || otherIsNull)
            {
                return nodeIsNull && otherIsNull;
            }
            return ReferenceEquals(node, other);
        }

        public static bool operator !=(JSONNode node, object other)
        {
            return !(node == other);
        }
    }
}
