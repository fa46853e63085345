// Stand-in for the SimpleJSON library's JSONClass: a JSON object, its keys kept in the order they came.
// A missing key reads as an empty node that compares equal to null; an int index reads the n-th value.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONClass : JSONNode
    {
        private readonly List<string> _keys = new List<string>();
        private readonly Dictionary<string, JSONNode> _values = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                return key != null && _values.TryGetValue(key, out node) ? node : new JSONLazyNode();
            }
            set { Add(key, value); }
        }

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < _keys.Count ? _values[_keys[index]] : new JSONLazyNode(); }
            set
            {
                if (index >= 0 && index < _keys.Count)
                {
                    _values[_keys[index]] = value;
                }
            }
        }

        public override int Count
        {
            get { return _keys.Count; }
        }

        public override JSONClass AsObject
        {
            get { return this; }
        }

        /// <summary>Adds the key, or replaces its value when it is already there.</summary>
        public void Add(string key, JSONNode item)
        {
            if (!_values.ContainsKey(key))
            {
                _keys.Add(key);
            }
            _values[key] = item;
        }

        public override string ToString()
        {
            var builder = new StringBuilder("{");
            for (int i = 0; i < _keys.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append(',');
                }
                JSONNode item = _values[_keys[i]];
                builder.Append(Quote(_keys[i])).Append(':').Append(ReferenceEquals(item, null) ? "null" : item.ToString());
            }
            return builder.Append('}').ToString();
        }
    }
}
