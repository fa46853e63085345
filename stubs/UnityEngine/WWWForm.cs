// Stand-in for the Unity engine's WWWForm (UnityEngine): form fields for a POST, sent
// application/x-www-form-urlencoded, or multipart/form-data once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private class Field
        {
            public string Name;
            public byte[] Value;
            public string FileName;
            public string MimeType;
        }

        private readonly List<Field> _fields = new List<Field>();
        private readonly string _boundary = Guid.NewGuid().ToString("N");
        private bool _multipart;

        public void AddField(string fieldName, string value)
        {
            _fields.Add(new Field { Name = fieldName, Value = Encoding.UTF8.GetBytes(value ?? string.Empty) });
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            _multipart = true;
            _fields.Add(new Field
            {
                Name = fieldName,
                Value = contents ?? new byte[0],
                FileName = fileName ?? "file.dat",
                MimeType = mimeType ?? "application/octet-stream"
            });
        }

        public Dictionary<string, string> headers
        {
            get
            {
                var result = new Dictionary<string, string>();
                result["Content-Type"] = _multipart
                    ? "multipart/form-data; boundary=\"" + _boundary + "\""
                    : "application/x-www-form-urlencoded";
                return result;
            }
        }

        public byte[] data
        {
            get { return _multipart ? MultipartData() : UrlEncodedData(); }
        }

        private byte[] UrlEncodedData()
        {
            var sb = new StringBuilder();
            foreach (Field f in _fields)
            {
                if (sb.Length > 0)
                {
                    sb.Append('&');
                }
                // Uri.EscapeDataString writes a space as %20, where Unity's WWWForm writes +; a
                // server decoding the form reads both the same.
                sb.Append(Uri.EscapeDataString(f.Name)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(f.Value)));
            }
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        private byte[] MultipartData()
        {
            var ms = new MemoryStream();
            foreach (Field f in _fields)
            {
                string head = "--" + _boundary + "\r\n";
                if (f.FileName == null)
                {
                    head += "Content-Type: text/plain; charset=\"utf-8\"\r\n" +
                            "Content-Disposition: form-data; name=\"" + f.Name + "\"\r\n\r\n";
                }
                else
                {
                    head += "Content-Type: " + f.MimeType + "\r\n" +
                            "Content-Disposition: form-data; name=\"" + f.Name + "\"; filename=\"" + f.FileName + "\"\r\n\r\n";
                }
                Write(ms, head);
                ms.Write(f.Value, 0, f.Value.Length);
                Write(ms, "\r\n");
            }
            Write(ms, "--" + _boundary + "--\r\n");
            return ms.ToArray();
        }

        private static void Write(Stream stream, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            stream.Write(b, 0, b.Length);
        }
    }
}
