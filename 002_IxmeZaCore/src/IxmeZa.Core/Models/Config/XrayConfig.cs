/*
 * Root JSON model of a complete Xray config, with one section per concern. Its section types match
 * the ones the config generators produce: log, api, dns, routing, inbounds and outbounds.
 */
using System.Text.Json.Serialization;
using IxmeZa.Core.Models.Config.Api;
using IxmeZa.Core.Models.Config.Dns;
using IxmeZa.Core.Models.Config.Inbound;
using IxmeZa.Core.Models.Config.Logging;
using IxmeZa.Core.Models.Config.Outbound;
using IxmeZa.Core.Models.Config.Routing;

namespace IxmeZa.Core.Models.Config
{
    public class XrayConfig
    {
        [JsonPropertyName("log")]
        public LoggingConfig Log { get; set; }

        [JsonPropertyName("api")]
        public ApiConfig Api { get; set; }

        [JsonPropertyName("dns")]
        public DnsConfig Dns { get; set; }

        [JsonPropertyName("routing")]
        public RoutingConfig Routing { get; set; }

        /// <summary>
        /// Inbounds and outbounds start as empty lists; the other sections start null.
        /// </summary>
        [JsonPropertyName("inbounds")]
        public List<InboundConfig> Inbounds { get; set; } = [];

        [JsonPropertyName("outbounds")]
        public List<OutboundConfig> Outbounds { get; set; } = [];
    }
}
