/*
 * Turns a list of inbound protocols into inbound entries: a protocol factory gives one format
 * object per protocol, and that object supplies the protocol type, port, listen address, tag and
 * settings of one InboundConfig. Sniffing is the same fixed block for every entry.
 */
using System;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Factory;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxmeZa.Core.Models.Config.Inbound;
using IxmeZa.Core.Generators.Config.Abstractions;
using IxmeZa.Core.Models.Config.Transport;
using System.Collections.Generic;
using System.Linq;

namespace IxmeZa.Core.Generators.Config.Inbound;

/// <summary>
/// Generates inbound configuration settings.
/// </summary>
/// <param name="inboundProtocols">A list of inbound protocols supported.</param>
public class InboundConfigGenerator(List<InboundProtocolEnum> inboundProtocols) : IInboundConfigGenerator
{
    /// <summary>
    /// A null list fails here, at construction, rather than later in Generate.
    /// </summary>
    private readonly List<InboundProtocolEnum> _inboundProtocols =
        inboundProtocols ?? throw new ArgumentNullException(nameof(inboundProtocols));

    public List<InboundConfig> Generate()
    {
        var protocolFactory = new InboundProtocolConfigFactory();

        // One entry per list item, in list order; duplicates give duplicate entries and an empty
        // list gives an empty result.
        var inbounds = _inboundProtocols.Select(protocol => protocolFactory.CreateProtocolFormat(protocol))
            .Select(protocolFormat => new InboundConfig()
            {
                Protocol = protocolFormat.ResolveProtocolType(),
                Port = protocolFormat.ResolvePort(),
                Listen = protocolFormat.ResolveListeningIp(),
                Tag = protocolFormat.ResolveTag(),
                Settings = protocolFormat.ResolveInboundConfigSetting(),
                Sniffing = new SniffingConfig() { Enabled = true, DestOverride = ["http", "tls"], RouteOnly = false }
            }).ToList();
        
        return inbounds;
    }
}
