/*
 * Builds one TCP field rule per server that links its InboundTags to its OutboundTag, both read
 * from the Server's Routing, with IpIfNonMatch as the domain strategy.
 */
using IxmeZa.Core.Generators.Config.Abstractions;
using IxmeZa.Core.Models.Config.Routing;
using IxmeZa.Core.Models.Data;

namespace IxmeZa.Core.Generators.Config.Routing
{
    public class SpeedTestRoutingConfigGenerator(List<Server> outboundServers) : IRoutingConfigGenerator
    {
        private readonly List<Server> _outboundServers = outboundServers ?? throw new ArgumentNullException(nameof(outboundServers));

        public RoutingConfig Generate()
        {
            // OutboundTag is written by SpeedTestOutboundConfigGenerator.Generate, so call that on
            // the same list first. An empty list yields no rules.
            var rules = _outboundServers.Select(outboundServer =>
                new RoutingRuleConfig
                {
                    Type = "field",
                    InboundTags = outboundServer.Routing.InboundTags,
                    OutboundTag = outboundServer.Routing.OutboundTag,
                    Network = "tcp"
                }
            ).ToList();

            return new RoutingConfig()
            {
                DomainStrategy = "IpIfNonMatch",
                Rules = rules
            };
        }
    }
}
