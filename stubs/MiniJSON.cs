// Stand-in for MiniJSON, handing on to System.Text.Json.
using System.Linq;
using System.Text.Json;

namespace MiniJSON;

public static class Json
{
    public static object Deserialize(string json) => Plain(JsonDocument.Parse(json).RootElement);

    static object Plain(JsonElement e) => e.ValueKind switch
    {
        JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Plain(p.Value)),
        JsonValueKind.Array => e.EnumerateArray().Select(Plain).ToList(),
        JsonValueKind.String => e.GetString(),
        JsonValueKind.Number => e.TryGetInt64(out long l) ? l : e.GetDouble(),
        JsonValueKind.True => true,
        JsonValueKind.False => false,
        _ => null,
    };
}
