/*
 * HTTP inbound settings, written through the InboundConfigSetting base. Accounts starts as an
 * empty list rather than null, and UserLevel is nullable but starts at 0.
 */
using IxmeZa.Core.Models.Config.Inbound.Abstractions;
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Inbound.Http;

public class HttpInboundConfigSetting : InboundConfigSetting
{
    [JsonPropertyName("allowTransparent")]
    public bool AllowTransparent { get; set; }

    [JsonPropertyName("accounts")]
    public List<AccountConfig> Accounts { get; set; } = [];

    [JsonPropertyName("userLevel")]
    public int? UserLevel { get; set; } = 0;
}
