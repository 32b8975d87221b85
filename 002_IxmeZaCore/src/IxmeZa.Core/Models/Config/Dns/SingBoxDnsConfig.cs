/*
 * Models a DNS section with snake_case JSON keys, made of rules, tagged servers, a final value, a
 * strategy, a client IP and a cache switch. Rules and servers start empty, so a missing key gives
 * empty lists.
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Dns;

public class SingBoxDnsConfig
{
    [JsonPropertyName("disable_cache")]
    public bool DisableCache { get; set; }

    [JsonPropertyName("strategy")]
    public string Strategy { get; set; }

    [JsonPropertyName("rules")]
    public List<DnsRule> Rules { get; set; } = [];

    [JsonPropertyName("servers")]
    public List<DnsServer> Servers { get; set; } = [];

    [JsonPropertyName("final")]
    public string Final { get; set; }

    [JsonPropertyName("client_ip")]
    public string ClientIp { get; set; }

    [JsonPropertyName("tag")]
    public string Tag { get; set; }
}

/// <summary>
/// Pairs a domain string with a server string; neither has a default, and nothing here checks that
/// the server names an entry in Servers.
/// </summary>
public class DnsRule
{
    [JsonPropertyName("domain")]
    public string Domain { get; set; }

    [JsonPropertyName("server")]
    public string Server { get; set; }
}

/// <summary>
/// Detour stays null unless JSON or code sets it.
/// </summary>
public class DnsServer
{
    [JsonPropertyName("tag")]
    public string Tag { get; set; }

    [JsonPropertyName("address")]
    public string Address { get; set; }

    [JsonPropertyName("detour")]
    public string Detour { get; set; }
}
