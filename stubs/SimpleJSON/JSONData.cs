// Stand-in for the SimpleJSON library's JSONData: a string, number, true/false or null value.
// Numbers keep their text as written, so they are written back unchanged.
namespace SimpleJSON
{
    public class JSONData : JSONNode
    {
        internal enum Kind { String, Number, Boolean, Null }

        private readonly string _value;
        private readonly Kind _kind;

        public JSONData(string value) : this(value, Kind.String)
        {
        }

        internal JSONData(string value, Kind kind)
        {
            _value = value ?? "";
            _kind = kind;
        }

        public override string Value
        {
            get { return _value; }
        }

        internal override bool IsNullLike
        {
            get { return _kind == Kind.Null; }
        }

        public override string ToString()
        {
            switch (_kind)
            {
                case Kind.String:
                    return Quote(_value);
                case Kind.Null:
                    return "null";
                default:
                    return _value;
            }
        }
    }
}
