using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Inbound;

public class FallbackConfig
{
    [JsonPropertyName("path")]
    public string Path { get; set; }

    [JsonPropertyName("dest")]
    public required string Dest { get; set; }
}
