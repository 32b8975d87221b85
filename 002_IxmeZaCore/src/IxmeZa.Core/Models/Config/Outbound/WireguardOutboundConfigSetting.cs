/*
 * Wireguard outbound settings with a list of peers. Each PeerConfig needs an endpoint and a public
 * key, while the pre-shared key, allowed IPs and keep-alive are optional.
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Outbound;

public class WireguardOutboundConfigSetting : OutboundConfigSetting
{
    [JsonPropertyName("secretKey")]
    public required string SecretKey { get; set; }

    /// <summary>
    /// Non-nullable with no initializer, so Mtu and Workers are 0 when the JSON omits them.
    /// </summary>
    [JsonPropertyName("mtu")]
    public int Mtu { get; set; }

    [JsonPropertyName("workers")]
    public int Workers { get; set; }

    /// <summary>
    /// Unlike Addresses and Reserved, Peers has no initializer and stays null until set.
    /// </summary>
    [JsonPropertyName("peers")]
    public List<PeerConfig> Peers { get; set; }

    [JsonPropertyName("address")]
    public List<string> Addresses { get; set; } = [];

    [JsonPropertyName("reserved")]
    public List<int> Reserved { get; set; } = [];

    [JsonPropertyName("domainStrategy")]
    public string DomainStrategy { get; set; } = "AsIs";
}

public class PeerConfig
{
    [JsonPropertyName("endpoint")]
    public required string Endpoint { get; set; }

    [JsonPropertyName("publicKey")]
    public required string PublicKey { get; set; }

    [JsonPropertyName("preSharedKey")]
    public string PreSharedKey { get; set; }

    [JsonPropertyName("allowedIPs")]
    public List<string> AllowedIps { get; set; }

    [JsonPropertyName("keepAlive")]
    public int? KeepAlive { get; set; } = 0;
}
