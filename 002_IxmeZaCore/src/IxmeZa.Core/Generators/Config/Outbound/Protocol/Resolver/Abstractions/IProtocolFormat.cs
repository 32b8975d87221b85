/*
 * Protocol, stream, outbound and mux settings each come back as one object.
 * ResolveSingBoxOutBoundConfig returns a list, so one server can yield several
 * SingBoxOutboundConfig entries.
 */
using IxmeZa.Core.Enums;
using IxmeZa.Core.Models.Config.Outbound;
using IxmeZa.Core.Models.Config.Transport;

namespace IxmeZa.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions
{
    public interface IProtocolFormat
    {
        OutboundProtocolEnum ResolveProtocol();
        StreamConfigSetting ResolveStreamSetting();
        OutboundConfigSetting ResolveOutboundConfigSetting();
        MuxConfig ResolveMuxConfig();
        List<SingBoxOutboundConfig> ResolveSingBoxOutBoundConfig();
    }
}
