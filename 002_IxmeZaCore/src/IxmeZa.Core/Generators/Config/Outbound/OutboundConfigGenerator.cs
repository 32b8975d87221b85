/*
 * Builds the outbound list for one proxy URI. OutboundProtocolConfigFactory picks a formatter from
 * the URI, and that formatter supplies the proxy entry's protocol, settings, transport and mux.
 * Two fixed entries are then appended, one for direct traffic and one for blocking.
 */
using IxmeZa.Core.Constants;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Abstractions;
using IxmeZa.Core.Generators.Config.Outbound.Protocol.Factory;
using IxmeZa.Core.Models.Config.Outbound;

namespace IxmeZa.Core.Generators.Config.Outbound
{
    public class OutboundConfigGenerator(Uri outboundUri) : IOutboundConfigGenerator
    {
        private readonly Uri _outboundUri = outboundUri ?? throw new ArgumentNullException(nameof(outboundUri));

        public List<OutboundConfig> Generate()
        {
            // A new factory is created on each call, so the formatter is chosen again from the
            // stored URI every time Generate runs.
            var protocolFormat = new OutboundProtocolConfigFactory().CreateProtocolFormatter(_outboundUri);
            return
            [
                new OutboundConfig()
                {
                    // The proxy entry comes first in the list. Its protocol string is the
                    // formatter's enum name in lower case, so Shadowsocks becomes "shadowsocks".
                    Tag = CoreConstants.Tags.Outbound.Proxy,
                    Protocol = protocolFormat.ResolveProtocol().ToString().ToLower(), 
                    Settings = protocolFormat.ResolveOutboundConfigSetting(),
                    StreamSettings = protocolFormat.ResolveStreamSetting(),
                    Mux = protocolFormat.ResolveMuxConfig()
                },
                new OutboundConfig()
                {
                    Tag = CoreConstants.Tags.Outbound.Direct,
                    Protocol = OutboundProtocolEnum.Freedom.ToString().ToLower(),
                    Settings = new FreedomOutboundConfigSetting()
                },
                new OutboundConfig()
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
            ];
        }
    }
}
