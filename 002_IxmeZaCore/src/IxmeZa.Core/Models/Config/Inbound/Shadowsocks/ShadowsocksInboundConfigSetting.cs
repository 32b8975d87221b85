/*
 * Shadowsocks inbound settings: a client list that starts empty, where each client needs a
 * password because of required, and a network string that defaults to "tcp".
 */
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
    [JsonPropertyName("password")]
    public required string Password { get; set; }
}
