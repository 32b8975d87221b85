/*
 * Trojan inbound settings: a list of clients, each with a required password, plus fallback
 * entries. Both lists start empty rather than null.
 */
using IxmeZa.Core.Models.Config.Inbound.Abstractions;
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Inbound.Trojan;

public class TrojanInboundConfigSetting : InboundConfigSetting
{
    [JsonPropertyName("clients")]
    public List<TrojanInboundClientConfig> Clients { get; set; } = [];

    [JsonPropertyName("fallbacks")]
    public List<FallbackConfig> Fallbacks { get; set; } = [];
}

public class TrojanInboundClientConfig
{
    [JsonPropertyName("password")]
    public required string Password { get; set; }
}
