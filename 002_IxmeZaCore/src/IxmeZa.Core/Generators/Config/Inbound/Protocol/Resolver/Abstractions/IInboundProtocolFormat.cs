/*
 * Resolves each field of one inbound entry in a separate call. ResolvePort and ResolveTag take
 * optional overrides that default to null, so callers may leave them out.
 */
using IxmeZa.Core.Enums;
using IxmeZa.Core.Models.Config.Inbound.Abstractions;

namespace IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions
{
    public interface IInboundProtocolFormat
    {
        InboundProtocolEnum ResolveProtocol();
        string ResolveProtocolType();
        int ResolvePort(int? customPort = null);
        string ResolveListeningIp();
        string ResolveTag(string? customTag = null);
        InboundConfigSetting ResolveInboundConfigSetting();
    }
}
