/*
 * Chooses the inbound formatter for an InboundProtocolEnum value; that formatter then resolves
 * each part of the inbound config.
 */
using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;

namespace IxmeZa.Core.Generators.Config.Inbound.Protocol.Factory
{
    public interface IInboundProtocolConfigFactory
    {
        IInboundProtocolFormat CreateProtocolFormat(InboundProtocolEnum protocol);
    }
}
