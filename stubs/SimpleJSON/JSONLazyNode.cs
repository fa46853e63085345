// Part of the SimpleJSON stand-in: what a missing key or index (or empty text) reads as.
// It has no value and no children, writes as empty text and compares equal to null.
namespace SimpleJSON
{
    internal sealed class JSONLazyNode : JSONNode
    {
        internal override bool IsNullLike
        {
            get { return true; }
        }

        public override string ToString()
        {
            return "";
        }
    }
}
