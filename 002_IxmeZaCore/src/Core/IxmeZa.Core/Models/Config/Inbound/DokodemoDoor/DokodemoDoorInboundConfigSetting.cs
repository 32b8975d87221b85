using IxmeZa.Core.Models.Config.Inbound.Abstractions;
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Inbound.DokodemoDoor;

public class DokodemoDoorInboundConfigSetting : InboundConfigSetting
{
    [JsonPropertyName("address")]
    public string Address { get; set; }

    [JsonPropertyName("port")]
    public int? Port { get; set; }

    [JsonPropertyName("network")]
    public string Network { get; set; } = "tcp,udp";

    [JsonPropertyName("followRedirect")]
    public bool FollowRedirect { get; set; }
}
