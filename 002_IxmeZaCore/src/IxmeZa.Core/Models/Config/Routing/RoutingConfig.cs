/*
 * JSON models of an Xray routing section: a domain strategy, ordered rules that pick an outbound
 * tag, and optional balancers. The file also holds the SingBox rule-set entry.
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Routing
{
    public class RoutingConfig
    {
        /// <summary>
        /// AsIs is written unless another strategy is set.
        /// </summary>
        [JsonPropertyName("domainStrategy")]
        public string DomainStrategy { get; set; } = "AsIs";

        [JsonPropertyName("rules")]
        public List<RoutingRuleConfig> Rules { get; set; } = [];

        /// <summary>
        /// Stays null unless set. RoutingBalancerConfig has no members, so each balancer serializes
        /// as an empty object.
        /// </summary>
        [JsonPropertyName("balancers")]
        public List<RoutingBalancerConfig>? Balancers { get; set; }
    }

    public class RoutingRuleConfig
    {
        /// <summary>
        /// Every new rule has the type field unless it is changed.
        /// </summary>
        [JsonPropertyName("type")]
        public string Type { get; set; } = "field";

        [JsonPropertyName("network")]
        public string Network { get; set; }

        /// <summary>
        /// The inbound tag, IP and domain lists stay null unless a rule matches on them.
        /// </summary>
        [JsonPropertyName("inboundTag")]
        public List<string>? InboundTags { get; set; }

        [JsonPropertyName("outboundTag")]
        public string OutboundTag { get; set; }

        [JsonPropertyName("ip")]
        public List<string>? Ips { get; set; }

        [JsonPropertyName("domain")]
        public List<string>? Domains { get; set; }
    }

    public class RoutingBalancerConfig
    {
    }

    /// <summary>
    /// One rule-set entry of the SingBox routing form, named by Tag and located by Path.
    /// </summary>
    public class SingBoxRoutingRuleSet
    {
        [JsonPropertyName("tag")]
        public string Tag { get; set; }

        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("format")]
        public string Format { get; set; }

        [JsonPropertyName("path")]
        public string Path { get; set; }
    }
}
