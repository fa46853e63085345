// Stand-in for the JSON writer of the Mail.Ru games SDK (Json): writes dictionaries, lists and values as JSON.
using System.Text.Encodings.Web;
using System.Text.Json;

public static class Json
{
    private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static string Serialize(object value)
    {
        return JsonSerializer.Serialize(value, Options);
    }
}
