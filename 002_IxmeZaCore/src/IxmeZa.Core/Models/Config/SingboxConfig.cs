/*
 * The root object of the configuration. It ties the log, api, dns, route and policy sections and
 * the lists of inbounds and outbounds to their top-level JSON keys.
 */
using IxmeZa.Core.Models.Config.Api;
using IxmeZa.Core.Models.Config.Dns;
using IxmeZa.Core.Models.Config.Inbound;
using IxmeZa.Core.Models.Config.Logging;
using IxmeZa.Core.Models.Config.Outbound;
using IxmeZa.Core.Models.Config.Routing;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config
{
    public class SingboxConfig
    {
        [JsonPropertyName("log")]
        public SingBoxLoggingConfig Log { get; set; }

        [JsonPropertyName("api")]
        public ApiConfig Api { get; set; }

        [JsonPropertyName("dns")]
        public SingBoxDnsConfig Dns { get; set; }

        [JsonPropertyName("route")]
        public SingBoxRoutingConfig Route { get; set; }

        [JsonPropertyName("policy")]
        public string Policy { get; set; }

        /// <summary>
        /// The inbound and outbound lists start empty, while the section objects above start as
        /// null. Only the lists can be added to without creating them first.
        /// </summary>
        [JsonPropertyName("inbounds")]
        public List<SingBoxInboundConfig> Inbounds { get; set; } = [];

        [JsonPropertyName("outbounds")]
        public List<SingBoxOutboundConfig> Outbounds { get; set; } = [];
    }
}
