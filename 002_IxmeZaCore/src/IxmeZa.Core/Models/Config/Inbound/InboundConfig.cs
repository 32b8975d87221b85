/*
 * Defines two inbound listener shapes. InboundConfig uses camelCase keys and nests protocol
 * details in Settings, while SingBoxInboundConfig uses snake_case keys and keeps a flat set of
 * optional fields. Protocol and the Settings subtype are set separately, and nothing here checks
 * that they match.
 */
using IxmeZa.Core.Models.Config.Inbound.Abstractions;
using IxmeZa.Core.Models.Config.Transport;
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Inbound;

public class InboundConfig
{
    [JsonPropertyName("listen")]
    public string Listen { get; set; }

    [JsonPropertyName("port")]
    public int? Port { get; set; }

    [JsonPropertyName("protocol")]
    public string Protocol { get; set; }

    /// <summary>
    /// Declared as the abstract base, so the attributes on InboundConfigSetting decide how the
    /// concrete subtype is written.
    /// </summary>
    [JsonPropertyName("settings")]
    public InboundConfigSetting Settings { get; set; }

    [JsonPropertyName("streamSettings")]
    public StreamConfigSetting StreamSettings { get; set; }

    [JsonPropertyName("tag")]
    public string Tag { get; set; }

    [JsonPropertyName("sniffing")]
    public SniffingConfig Sniffing { get; set; }
}

public class SingBoxInboundConfig
{
    [JsonPropertyName("type")]
    public string Protocol { get; set; }

    [JsonPropertyName("listen_port")]
    public int? Port { get; set; }
    [JsonPropertyName("listen")]
    public string Listen { get; set; }

    [JsonPropertyName("tag")]
    public string Tag { get; set; }

    /// <summary>
    /// Written under the key sniffing, separate from Sniff below, which uses the key sniff.
    /// </summary>
    [JsonPropertyName("sniffing")]
    public bool? SniffOverrideDestination { get; set; }

    [JsonPropertyName("interface_name")]
    public string InterfaceName { get; set; }

    [JsonPropertyName("address")]
    public string Address { get; set; }

    [JsonPropertyName("mtu")]
    public int? Mtu { get; set; }

    [JsonPropertyName("auto_route")]
    public bool? AutoRoute { get; set; }

    [JsonPropertyName("strict_route")]
    public bool? StrictRoute { get; set; }

    [JsonPropertyName("stack")]
    public string Stack { get; set; }

    /// <summary>
    /// Starts as false rather than null.
    /// </summary>
    [JsonPropertyName("sniff")]
    public bool? Sniff { get; set; } = false;
}
