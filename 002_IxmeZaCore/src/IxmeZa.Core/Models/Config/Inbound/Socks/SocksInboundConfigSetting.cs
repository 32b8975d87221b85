using IxmeZa.Core.Models.Config.Inbound.Abstractions;
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Inbound.Socks;

public class SocksInboundConfigSetting : InboundConfigSetting
{
    /// <summary>
    /// Defaults to "noauth" when absent. Accounts is kept regardless of this value.
    /// </summary>
    [JsonPropertyName("auth")]
    public string Auth { get; set; } = "noauth";

    [JsonPropertyName("accounts")]
    public List<AccountConfig> Accounts { get; set; } = [];

    [JsonPropertyName("udp")]
    public bool Udp { get; set; }

    /// <summary>
    /// Defaults to the IPv4 loopback address when absent.
    /// </summary>
    [JsonPropertyName("ip")]
    public string Ip { get; set; } = "127.0.0.1";

    [JsonPropertyName("userLevel")]
    public int? UserLevel { get; set; } = 0;
}
