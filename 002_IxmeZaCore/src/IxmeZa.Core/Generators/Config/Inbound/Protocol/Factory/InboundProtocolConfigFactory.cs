/*
 * Maps an inbound protocol enum value to a new format object that supplies that protocol's type
 * name, default port, listen address, tag and settings. Only Http, Shadowsocks and Socks are
 * mapped.
 */
using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;

namespace IxmeZa.Core.Generators.Config.Inbound.Protocol.Factory
{
    /// <summary>
    ///     Inbound protocol config factory.
    /// </summary>
    public class InboundProtocolConfigFactory : IInboundProtocolConfigFactory
    {
        /// <inheritdoc />
        public IInboundProtocolFormat CreateProtocolFormat(InboundProtocolEnum protocol)
        {
            // Any other value throws NotImplementedException. Each call returns a fresh instance;
            // for example, Socks yields a format whose settings use noauth with UDP enabled.
            return protocol switch
            {
                InboundProtocolEnum.Http => new HttpInboundFormat(),
                InboundProtocolEnum.Shadowsocks => new ShadowsocksInboundFormat(),
                InboundProtocolEnum.Socks => new SocksInboundFormat(),
                _ => throw new NotImplementedException()
            };
        }
    }
}
