/*
 * Builds the outbound list for a speed test over many servers. Fixed direct and block entries come
 * first, then one proxy entry per server, each built by a formatter the factory picks from that
 * server's URI. As it goes, it writes the assigned port and tag back into each Server's Routing.
 * SpeedTestRoutingConfigGenerator reads that state to build its rules, so this must run first.
 */
using IxmeZa.Core.Constants;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Abstractions;
using IxmeZa.Core.Generators.Config.Outbound.Protocol.Factory;
using IxmeZa.Core.Models.Config.Outbound;
using IxmeZa.Core.Models.Data;

namespace IxmeZa.Core.Generators.Config.Outbound
{
    public class SpeedTestOutboundConfigGenerator(List<Server> outboundServers) : IOutboundConfigGenerator
    {
        private readonly List<Server> _outboundServers = outboundServers ?? throw new ArgumentNullException(nameof(outboundServers));

        public List<OutboundConfig> Generate()
        {
            var factory = new OutboundProtocolConfigFactory();
            var outbounds = new List<OutboundConfig>()
            {
                new()
                {
                    Tag = CoreConstants.Tags.Outbound.Direct,
                    Protocol = OutboundProtocolEnum.Freedom.ToString().ToLower(),
                    Settings = new FreedomOutboundConfigSetting()
                },
                new()
                {
                    Tag = CoreConstants.Tags.Outbound.Block,
                    Protocol = OutboundProtocolEnum.Blackhole.ToString().ToLower(),
                    Settings = new BlackholeOutboundConfigSetting()
                    {
                        Response = new ResponseConfig()
                        {
                            Type = "http"
                        }
                    }
                }
            };

            // Ports count up from SpeedTestStartingPort in list order. With a start of P, the
            // first server gets P and tag "proxyP", the second gets P+1, and so on, so tags stay
            // unique within one call.
            int routingPort = CoreConstants.Ports.SpeedTestStartingPort;
            foreach (var outboundServer in _outboundServers)
            {
                var protocolFormat = factory.CreateProtocolFormatter(outboundServer.Uri);
                string tag = $"proxy{routingPort}";
                outbounds.Add(new()
                {
                    Tag = tag,
                    Protocol = protocolFormat.ResolveProtocol().ToString().ToLower(),
                    Settings = protocolFormat.ResolveOutboundConfigSetting(),
                    StreamSettings = protocolFormat.ResolveStreamSetting(),
                    Mux = protocolFormat.ResolveMuxConfig()
                });
                // This changes the caller's Server objects in place, and a second call overwrites
                // the values set by the first.
                outboundServer.Routing.AssignedOutboundPort = routingPort;
                outboundServer.Routing.OutboundTag = tag;
                routingPort++;
            }

            return outbounds;
        }
    }
}
