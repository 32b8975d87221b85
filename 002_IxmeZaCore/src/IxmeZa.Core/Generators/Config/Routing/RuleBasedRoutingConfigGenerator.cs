/*
 * Returns fixed routing rules for both TCP and UDP. The cn and private geoip and geosite lists go
 * out the direct outbound, and the category-ads-all list goes to the block outbound.
 */
using IxmeZa.Core.Constants;
using IxmeZa.Core.Generators.Config.Abstractions;
using IxmeZa.Core.Models.Config.Routing;

namespace IxmeZa.Core.Generators.Config.Routing
{
    public class RuleBasedRoutingConfigGenerator : IRoutingConfigGenerator
    {
        public RoutingConfig Generate()
        {
            // Rules are built in list order, with the four direct rules ahead of the block rule.
            return new RoutingConfig
            {
                Rules =
                [
                    new() {
                        // The geoip: and geosite: prefixes name entries in the geo data the core
                        // loads. Only the last rule sets Type to "field".
                        Network = "tcp,udp",
                        OutboundTag = CoreConstants.Tags.Outbound.Direct,
                        Ips = ["geoip:cn"],
                    },

                    new() {
                        Network = "tcp,udp",
                        OutboundTag = CoreConstants.Tags.Outbound.Direct,
                        Ips = ["geoip:private"],
                    },

                    new() {
                        Network = "tcp,udp",
                        OutboundTag = CoreConstants.Tags.Outbound.Direct,
                        Domains = ["geosite:cn"],
                    },

                    new() {
                        Network = "tcp,udp",
                        OutboundTag = CoreConstants.Tags.Outbound.Direct,
                        Domains = ["geosite:private"],
                    },

                    new() {
                        Type = "field",
                        Network = "tcp,udp",
                        OutboundTag = CoreConstants.Tags.Outbound.Block,
                        Domains = ["geosite:category-ads-all"],
                    }
                ],
            };
        }
    }
}
