/*
 * Builds the inbound list for a speed test. First it adds one inbound for each requested protocol
 * at that protocol's default port, then one HTTP inbound for each outbound server on consecutive
 * ports. Each server is linked to its own HTTP inbound by writing that inbound's tag and port into
 * the server's Routing. Generate therefore changes the Server objects it was given, and anything
 * that reads those routing fields needs Generate to have run first. Every inbound listens on
 * loopback and sniffs http and tls.
 */
using IxmeZa.Core.Constants;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Factory;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxmeZa.Core.Models.Config.Inbound;
using IxmeZa.Core.Models.Data;

namespace IxmeZa.Core.Generators.Config.Inbound
{
    /// <summary>
    ///     Represents an inbound config generator.
    /// </summary>
    public class SpeedTestInboundConfigGenerator : IInboundConfigGenerator
    {
        /// <summary>
        /// InBoundList
        /// </summary>
        private readonly List<InboundProtocolEnum> _inboundProtocols;

        /// <summary>
        /// Server
        /// </summary>
        private readonly List<Server> _outboundServers;

        public SpeedTestInboundConfigGenerator(
            List<InboundProtocolEnum> inboundProtocols, List<Server> outboundServers)
        {
            // Both lists are kept by reference and read only when Generate runs, so a caller's
            // later changes show up in the result; neither may be null.
            _inboundProtocols = inboundProtocols;
            _outboundServers = outboundServers;
        }

        /// <summary>
        ///     Generates the inbound config.
        /// </summary>
        /// <returns>The inbound config.</returns>
        public List<InboundConfig> Generate()
        {
            // Every protocol in the list must be one the factory maps; any other value throws when
            // ToList forces the query.
            IInboundProtocolConfigFactory protocolFactory = new InboundProtocolConfigFactory();

            var inboundConfigs = _inboundProtocols
                .Select(protocol => protocolFactory.CreateProtocolFormat(protocol))
                .Select(protocolFormat => new InboundConfig
                {
                    Protocol = protocolFormat.ResolveProtocolType(),
                    Port = protocolFormat.ResolvePort(),
                    Listen = protocolFormat.ResolveListeningIp(),
                    Tag = protocolFormat.ResolveTag(),
                    Settings = protocolFormat.ResolveInboundConfigSetting(),
                    Sniffing = new SniffingConfig
                    {
                        Enabled = true,
                        DestOverride = new()
                        {
                            "http",
                            "tls"
                        },
                        RouteOnly = false
                    }
                }).ToList();
            // With starting port P and three servers, the inbounds get ports P, P+1 and P+2,
            // tagged httpP, httpP+1 and httpP+2.
            var httpPort = CoreConstants.Ports.SpeedTestStartingPort;
            foreach (var server in _outboundServers)
            {
                var protocolFormat = protocolFactory.CreateProtocolFormat(InboundProtocolEnum.Http);
                // Without an argument ResolveTag gives "http", so the tag is http followed by the
                // port. Passing that tag back to ResolveTag returns it unchanged.
                var tag = $"{protocolFormat.ResolveTag()}{httpPort}";
                inboundConfigs.Add(new InboundConfig
                {
                    Protocol = protocolFormat.ResolveProtocolType(),
                    Port = protocolFormat.ResolvePort(httpPort),
                    Listen = protocolFormat.ResolveListeningIp(),
                    Tag = protocolFormat.ResolveTag(tag),
                    Settings = protocolFormat.ResolveInboundConfigSetting(),
                    Sniffing = new SniffingConfig
                    {
                        Enabled = true,
                        DestOverride = new()
                        {
                            "http",
                            "tls"
                        },
                        RouteOnly = false
                    }
                });
                // Each server's Routing must be non-null. Its tag list is replaced with a single
                // tag, so the server matches only its own inbound.
                server.Routing.InboundTags = new() { tag };
                server.Routing.AssignedInboundPort = httpPort;
                // The increment comes after the assignment, so each server keeps the port of the
                // inbound just added.
                httpPort++;
            }
            return inboundConfigs;
        }
    }
}
