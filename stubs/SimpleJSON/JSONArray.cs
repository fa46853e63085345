// Stand-in for the SimpleJSON library's JSONArray: an ordered list of nodes.
// An index outside the list reads as an empty node that compares equal to null.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        private readonly List<JSONNode> _items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            // An index out of range gives a new empty node linked to nothing, so setting a key or
            // index on it throws here, whereas the library's lazy node adds itself to this array.
            get { return index >= 0 && index < _items.Count ? _items[index] : new JSONLazyNode(); }
            set
            {
                if (index >= 0 && index < _items.Count)
                {
                    _items[index] = value;
                }
                else
                {
                    _items.Add(value);
                }
            }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override JSONArray AsArray
        {
            get { return this; }
        }

        public void Add(JSONNode item)
        {
            _items.Add(item);
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            var builder = new StringBuilder("[");
            for (int i = 0; i < _items.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append(',');
                }
                builder.Append(ReferenceEquals(_items[i], null) ? "null" : _items[i].ToString());
            }
            return builder.Append(']').ToString();
        }
    }
}
