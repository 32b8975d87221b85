/*
 * Holds the routing settings: a list of rules, the rule sets those rules can refer to by name, and
 * optional balancers and interface detection. Each rule matches traffic by inbound, domain,
 * protocol, port, process, network, address range or rule set, and names the outbound that the
 * traffic goes to.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Routing
{
    public class SingBoxRoutingConfig
    {
        [JsonPropertyName("auto_detect_interface")]
        public bool? Auto_detect_interface { get; set; }

        [JsonPropertyName("balancers")]
        public List<RoutingBalancerConfig>? Balancers { get; set; } = null;

        /// <summary>
        /// Rules and RuleSets start as empty lists, so code can add to them right away. Balancers
        /// and the interface flag start as null and must be created before use.
        /// </summary>
        [JsonPropertyName("rules")]
        public List<SingBoxRoutingRuleConfig> Rules { get; set; } = [];

        [JsonPropertyName("rule_set")]
        public List<SingBoxRoutingRuleSet> RuleSets { get; set; } = [];
    }

    /// <summary>
    /// Every match field is nullable and starts as null, so a rule carries only the criteria a
    /// caller sets.
    /// </summary>
    public class SingBoxRoutingRuleConfig
    {
        [JsonPropertyName("inbound")]
        public List<string>? InBound { get; set; } = null;

        [JsonPropertyName("outbound")]
        public string OutBound { get; set; }

        [JsonPropertyName("domain")]
        public List<string>? Domain { get; set; } = null;

        [JsonPropertyName("protocol")]
        public List<string>? Protocols { get; set; } = null;

        [JsonPropertyName("type")]
        public string? Type { get; set; } = null;

        /// <summary>
        /// Single ports go here as numbers, while port_range takes strings, so ranges are written
        /// as text.
        /// </summary>
        [JsonPropertyName("port")]
        public List<int>? Port { get; set; } = null;

        [JsonPropertyName("process_name")]
        public List<string>? Process_Name { get; set; } = null;
        [JsonPropertyName("network")]
        public List<string>? Network { get; set; } = null;

        [JsonPropertyName("ip_is_private")]
        public bool? Ip_Is_Private { get; set; } = null;


        [JsonPropertyName("rule_set")]
        public List<string>? Rule_set { get; set; }

        [JsonPropertyName("port_range")]
        public List<string>? Port_range { get; set; }

        [JsonPropertyName("ip_cidr")]
        public List<string>? Ip_cidr { get; set; }
    }

}
