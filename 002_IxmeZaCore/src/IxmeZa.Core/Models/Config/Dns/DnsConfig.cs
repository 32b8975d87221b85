/*
 * Holds DNS settings mapped by System.Text.Json to camelCase keys; both collections start empty,
 * so a missing key leaves them empty rather than null.
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Dns;

public class DnsConfig
{
    [JsonPropertyName("clientIp")]
    public string ClientIp { get; set; }

    [JsonPropertyName("queryStrategy")]
    public string QueryStrategy { get; set; }

    [JsonPropertyName("disableCache")]
    public bool DisableCache { get; set; }

    [JsonPropertyName("disableFallback")]
    public bool DisableFallback { get; set; }

    [JsonPropertyName("disableFallbackIfMatch")]
    public bool DisableFallbackIfMatch { get; set; }

    [JsonPropertyName("tag")]
    public string Tag { get; set; }

    [JsonPropertyName("hosts")]
    public Dictionary<string, List<string>> Hosts { get; set; } = [];

    /// <summary>
    /// Entries are untyped: each is written with its runtime type and read back as JsonElement.
    /// </summary>
    [JsonPropertyName("servers")]
    public List<object> Servers { get; set; } = [];
}
