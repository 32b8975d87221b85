using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Outbound.VLess;

public class VLessOutboundConfigSetting : OutboundConfigSetting
{
    [JsonPropertyName("vnext")]
    public List<VLessOutboundServerConfig> Vnext { get; set; } = [];
}

public class VLessOutboundServerConfig
{
    [JsonPropertyName("address")]
    public required string Address { get; set; }

    [JsonPropertyName("port")]
    public required int Port { get; set; }

    [JsonPropertyName("users")]
    public required List<VLessOutboundUserConfig> Users { get; set; } = [];
}
