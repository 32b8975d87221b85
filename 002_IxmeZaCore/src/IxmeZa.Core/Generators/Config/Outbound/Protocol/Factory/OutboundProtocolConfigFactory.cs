/*
 * Maps a URI's scheme to an outbound format object, which is built from the whole URI.
 */
using IxmeZa.Core.Enums;
using System;
using System.Collections.Generic;
using IxmeZa.Core.Generators.Config.Outbound.Protocol.Resolver;
using IxmeZa.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;

namespace IxmeZa.Core.Generators.Config.Outbound.Protocol.Factory;

public class OutboundProtocolConfigFactory : IOutboundProtocolConfigFactory
{
    /// <summary>
    /// Keys are compared case-sensitively with the default comparer; a scheme absent here makes the
    /// indexer below throw KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<string, OutboundProtocolEnum> _protocols = new()
    {
        { "http", OutboundProtocolEnum.Http },
        { "ss", OutboundProtocolEnum.Shadowsocks },
        { "vless", OutboundProtocolEnum.Vless },
        { "vmess", OutboundProtocolEnum.Vmess },
        { "trojan", OutboundProtocolEnum.Trojan }
    };

    public IProtocolFormat CreateProtocolFormatter(Uri uri)
    {
        // Only ss, trojan and vless produce a format; http and vmess are mapped but reach the
        // default arm and throw NotImplementedException.
        return _protocols[uri.Scheme] switch
        {
            OutboundProtocolEnum.Shadowsocks => new ShadowsocksOutboundFormat(uri),
            OutboundProtocolEnum.Trojan => new TrojanOutboundFormat(uri),
            OutboundProtocolEnum.Vless => new VLessOutboundFormat(uri),
            _ => throw new NotImplementedException("Scheme not yet implemented.")
        };
    }
}
