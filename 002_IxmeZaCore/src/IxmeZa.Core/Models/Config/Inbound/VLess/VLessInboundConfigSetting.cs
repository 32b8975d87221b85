/*
 * VLess inbound settings: clients identified by a required id, fallback entries, and a decryption
 * string that defaults to "none". Both lists start empty rather than null.
 */
using IxmeZa.Core.Models.Config.Inbound.Abstractions;
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Inbound.VLess;

public class VLessInboundConfigSetting : InboundConfigSetting
{
    [JsonPropertyName("clients")]
    public List<VLessInboundClientConfig> Clients { get; set; } = [];

    [JsonPropertyName("decryption")]
    public string Decryption { get; set; } = "none";

    [JsonPropertyName("fallbacks")]
    public List<FallbackConfig> Fallbacks { get; set; } = [];
}

public class VLessInboundClientConfig
{
    [JsonPropertyName("id")]
    public required string Id { get; set; }
}
