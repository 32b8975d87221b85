using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxmeZa.Core.Models.Config.Inbound.Abstractions;
using IxmeZa.Core.Models.Config.Inbound.Socks;

namespace IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver
{
    /// <summary>
    ///     Represents a Socks protocol format resolver class.
    /// </summary>
    public class SocksInboundFormat : BaseInboundProtocolFormat, IInboundProtocolFormat
    {
        /// <inheritdoc />
        public override InboundProtocolEnum ResolveProtocol() => InboundProtocolEnum.Socks;

        /// <inheritdoc />
        public override InboundConfigSetting ResolveInboundConfigSetting() =>
            new SocksInboundConfigSetting
            {
                Auth = "noauth",
                Udp = true
            };
    }
}
