/*
 * VMess inbound settings. Detour is required, so construction or deserialization without it fails,
 * while Default may stay null. Each client carries a required id, and the client list starts
 * empty.
 */
using IxmeZa.Core.Models.Config.Inbound.Abstractions;
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Inbound.VMess;

public class VMessInboundConfigSetting : InboundConfigSetting
{
    [JsonPropertyName("default")]
    public VMessDefaultConfig Default { get; set; }

    [JsonPropertyName("detour")]
    public required VMessDetourConfig Detour { get; set; }

    [JsonPropertyName("clients")]
    public List<VMessInboundClientConfig> Clients { get; set; } = [];
}

public class VMessInboundClientConfig
{
    [JsonPropertyName("id")]
    public required string Id { get; set; }
}
