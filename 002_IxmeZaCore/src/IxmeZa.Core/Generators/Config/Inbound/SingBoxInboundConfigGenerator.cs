/*
 * Builds the sing-box inbound list. A fixed TUN inbound always comes first. It is followed by one
 * entry per protocol in the constructor list, each filled from a factory-made protocol format that
 * supplies the type, port, listen address and tag.
 */
using System;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Factory;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxmeZa.Core.Models.Config.Inbound;
using IxmeZa.Core.Generators.Config.Abstractions;
using System.Collections.Generic;
using System.Linq;
using IxmeZa.Core.Constants;
using IxmeZa.Core.Models.Config.Transport;

namespace IxmeZa.Core.Generators.Config.Inbound;

public class SingBoxInboundConfigGenerator(List<InboundProtocolEnum> inboundProtocols) : ISingBoxInboundConfigGenerator
{
    /// <summary>
    /// A null list throws at construction. An empty list is allowed, and Generate then returns only
    /// the TUN entry.
    /// </summary>
    private readonly List<InboundProtocolEnum> _inboundProtocols =
        inboundProtocols ?? throw new ArgumentNullException(nameof(inboundProtocols));

    public List<SingBoxInboundConfig> Generate()
    {
        var protocolFactory = new InboundProtocolConfigFactory();
        var inbounds = new List<SingBoxInboundConfig>
        {
            new()
            {
                // The TUN entry gets no Port or Listen. Its address and interface name come from
                // constants rather than from a protocol format.
                Protocol = "tun",
                Tag = "tun-in",
                Address = CoreConstants.ExternalApp.TunIpAddress,
                AutoRoute = true,
                InterfaceName = CoreConstants.ExternalApp.TunInterFaceName,
                Mtu = 1500,
                Sniff = true,
                Stack = "system",
                StrictRoute = true
            }
        };

        // Order follows the constructor list. For example, [A, B] yields [tun, A, B], and a
        // duplicated protocol produces a duplicated entry.
        inbounds.AddRange(_inboundProtocols.Select(protocol => protocolFactory.CreateProtocolFormat(protocol))
            .Select(protocolFormat => new SingBoxInboundConfig()
            {
                Protocol = protocolFormat.ResolveProtocolType(),
                Port = protocolFormat.ResolvePort(),
                Listen = protocolFormat.ResolveListeningIp(),
                Tag = protocolFormat.ResolveTag(),
                Sniff = true
            }));

        return inbounds;
    }
}
