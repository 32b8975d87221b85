using IxmeZa.Core.Models.Config.Inbound.Abstractions;
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Inbound.Shadowsocks;

public class ShadowsocksInboundConfigSetting : InboundConfigSetting
{
    [JsonPropertyName("clients")]
    public List<ShadowsocksInboundClientConfig> Clients { get; set; } = [];

    [JsonPropertyName("network")]
    public string Network { get; set; } = "tcp";
}

public class ShadowsocksInboundClientConfig
{
    [JsonPropertyName("method")]
    public string Method { get; set; }

    [JsonPropertyName("password")]
    public required string Password { get; set; }

    [JsonPropertyName("email")]
    public string Email { get; set; }

    [JsonPropertyName("level")]
    public int? Level { get; set; }
}
