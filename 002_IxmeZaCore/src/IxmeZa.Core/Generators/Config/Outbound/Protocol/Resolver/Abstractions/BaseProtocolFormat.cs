/*
 * Base for outbound formats: subclasses supply protocol, stream and settings; mux and the SingBox
 * list default to newly constructed objects.
 */
using System.Collections.Generic;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Models.Config.Outbound;
using IxmeZa.Core.Models.Config.Transport;

namespace IxmeZa.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;

public abstract class BaseProtocolFormat : IProtocolFormat
{
    public abstract OutboundProtocolEnum ResolveProtocol();
    
    public abstract StreamConfigSetting ResolveStreamSetting();
    
    public abstract OutboundConfigSetting ResolveOutboundConfigSetting();

    /// <summary>
    /// A new MuxConfig on every call, with its default property values.
    /// </summary>
    public MuxConfig ResolveMuxConfig() => new();
    
    public List<SingBoxOutboundConfig> ResolveSingBoxOutBoundConfig() => new();
}
