/*
 * Chooses an outbound formatter from a Uri, whose scheme CoreConstants.Protocols.SchemeDictionary
 * can classify.
 */
using IxmeZa.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;

namespace IxmeZa.Core.Generators.Config.Outbound.Protocol.Factory
{
    public interface IOutboundProtocolConfigFactory
    {
        IProtocolFormat CreateProtocolFormatter(Uri uri);
    }
}
