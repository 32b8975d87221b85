/*
 * Builds the sing-box outbound list for one proxy URI by letting the factory pick a formatter from
 * the URI and copying that formatter's ResolveSingBoxOutBoundConfig result into a new list.
 */
using IxmeZa.Core.Generators.Config.Abstractions;
using IxmeZa.Core.Generators.Config.Outbound.Protocol.Factory;
using IxmeZa.Core.Models.Config.Outbound;

namespace IxmeZa.Core.Generators.Config.Outbound
{
    public class SingBoxOutboundConfigGenerator(Uri outboundUri) : ISingBoxOutboundConfigGenerator
    {
        private readonly Uri _outboundUri = outboundUri ?? throw new ArgumentNullException(nameof(outboundUri));

        public List<SingBoxOutboundConfig> Generate()
        {
            var protocolFormat = new OutboundProtocolConfigFactory().CreateProtocolFormatter(_outboundUri);
            return protocolFormat.ResolveSingBoxOutBoundConfig().ToList();
        }
    }
}
