/*
 * VLess outbound settings: a list of servers, each with a required address, port and user list.
 * Each user has a required id, an optional flow, and an encryption value that defaults to "none".
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Outbound.VLess;

public class VLessOutboundConfigSetting : OutboundConfigSetting
{
    [JsonPropertyName("vnext")]
    public List<VLessOutboundServerConfig> Vnext { get; set; } = [];
}

public class VLessOutboundServerConfig
{
    [JsonPropertyName("address")]
    public required string Address { get; set; }

    [JsonPropertyName("port")]
    public required int Port { get; set; }

    /// <summary>
    /// Because required makes callers set Users, the [] initializer is overwritten in normal
    /// construction.
    /// </summary>
    [JsonPropertyName("users")]
    public required List<VLessOutboundUserConfig> Users { get; set; } = [];
}

public class VLessOutboundUserConfig
{
    [JsonPropertyName("id")]
    public required string Id { get; set; }

    [JsonPropertyName("flow")]
    public string Flow { get; set; }

    [JsonPropertyName("encryption")]
    public string Encryption { get; set; } = "none";
}
