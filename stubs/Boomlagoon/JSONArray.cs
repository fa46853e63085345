// Stand-in for Boomlagoon.JSON's JSONArray: an ordered list of values, written as a JSON array.
using System.Collections.Generic;

namespace Boomlagoon.JSON
{
    public class JSONArray
    {
        private readonly List<JSONValue> _values = new List<JSONValue>();

        public void Add(JSONValue value)
        {
            _values.Add(value);
        }

        public override string ToString()
        {
            return "[" + string.Join(",", _values) + "]";
        }
    }
}
