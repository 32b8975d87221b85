using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxmeZa.Core.Models.Config.Inbound.Abstractions;
using IxmeZa.Core.Models.Config.Inbound.Shadowsocks;

namespace IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver
{
    /// <summary>
    ///     Represents an Shadowsocks inbound protocol format.
    /// </summary>
    public class ShadowsocksInboundFormat : BaseInboundProtocolFormat, IInboundProtocolFormat
    {
        /// <inheritdoc />
        public override InboundProtocolEnum ResolveProtocol() => InboundProtocolEnum.Shadowsocks;

        /// <inheritdoc />
        public override InboundConfigSetting ResolveInboundConfigSetting() =>
            new ShadowsocksInboundConfigSetting();
    }
}
