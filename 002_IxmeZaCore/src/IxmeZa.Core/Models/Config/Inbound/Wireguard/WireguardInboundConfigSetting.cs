/*
 * Wireguard inbound settings: a required secret key, peers that each need a public key, and
 * nullable Mtu and KernelMode that start at 1420 and true. The peer and allowed-IP lists start
 * empty rather than null.
 */
using IxmeZa.Core.Models.Config.Inbound.Abstractions;
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Inbound.Wireguard;

public class WireguardInboundConfigSetting : InboundConfigSetting
{
    [JsonPropertyName("secretKey")]
    public required string SecretKey { get; set; }

    [JsonPropertyName("mtu")]
    public int? Mtu { get; set; } = 1420;

    [JsonPropertyName("kernelMode")]
    public bool? KernelMode { get; set; } = true;

    [JsonPropertyName("peers")]
    public List<WireguardPeerConfig> Peers { get; set; } = [];
}

public class WireguardPeerConfig
{
    [JsonPropertyName("publicKey")]
    public required string PublicKey { get; set; }

    [JsonPropertyName("allowedIPs")]
    public List<string> AllowedIps { get; set; } = [];
}
