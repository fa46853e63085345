// Stand-in for Boomlagoon.JSON's JSONValue: one string or number value, written as JSON text.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONValue
    {
        private static readonly JsonSerializerOptions StringOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        private readonly JSONValueType _type;
        private readonly string _string;
        private readonly double _number;

        public JSONValue(string value)
        {
            _type = value == null ? JSONValueType.Null : JSONValueType.String;
            _string = value;
        }

        public JSONValue(double value)
        {
            _type = JSONValueType.Number;
            _number = value;
        }

        public override string ToString()
        {
            switch (_type)
            {
                case JSONValueType.String:
                    return JsonSerializer.Serialize(_string, StringOptions);
                case JSONValueType.Number:
                    return _number.ToString("R", CultureInfo.InvariantCulture);
                default:
                    return "null";
            }
        }
    }
}
