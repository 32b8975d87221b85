using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxmeZa.Core.Models.Config.Inbound.Abstractions;
using IxmeZa.Core.Models.Config.Inbound.Wireguard;

namespace IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver
{
    /// <summary>
    ///     WireguardInboundFormat
    /// </summary>
    public class WireguardInboundFormat : BaseInboundProtocolFormat, IInboundProtocolFormat
    {
        /// <inheritdoc />
        public override InboundProtocolEnum ResolveProtocol() => InboundProtocolEnum.Wireguard;

        /// <inheritdoc />
        public override InboundConfigSetting ResolveInboundConfigSetting() =>
            new WireguardInboundConfigSetting
            {
                SecretKey = "secretKey"
            };
    }
}
