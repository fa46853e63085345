// Stand-in for the Unity engine's TextAsset (UnityEngine): a text file from an asset bundle.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset(string text)
            : this(Encoding.UTF8.GetBytes(text ?? string.Empty))
        {
        }

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public byte[] bytes
        {
            get { return (byte[])_bytes.Clone(); }
        }

        // UTF-8, without a leading byte order mark.
        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
