/*
 * Traffic sniffing options. Both string lists start empty rather than null, so an unset config
 * still writes [] for destOverride and domainsExcluded.
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Inbound;

public class SniffingConfig
{
    [JsonPropertyName("enabled")]
    public bool Enabled { get; set; }

    [JsonPropertyName("metadataOnly")]
    public bool MetadataOnly { get; set; }

    [JsonPropertyName("routeOnly")]
    public bool RouteOnly { get; set; }

    [JsonPropertyName("destOverride")]
    public List<string> DestOverride { get; set; } = [];

    [JsonPropertyName("domainsExcluded")]
    public List<string> DomainsExcluded { get; set; } = [];
}
