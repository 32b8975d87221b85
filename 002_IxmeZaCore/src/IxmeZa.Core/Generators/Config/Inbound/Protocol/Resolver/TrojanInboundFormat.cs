using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxmeZa.Core.Models.Config.Inbound.Abstractions;
using IxmeZa.Core.Models.Config.Inbound.Trojan;

namespace IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver
{
    /// <summary>
    ///     TrojanInboundFormat
    /// </summary>
    public class TrojanInboundFormat : BaseInboundProtocolFormat, IInboundProtocolFormat
    {
        /// <inheritdoc />
        public override InboundProtocolEnum ResolveProtocol() => InboundProtocolEnum.Trojan;

        /// <inheritdoc />
        public override InboundConfigSetting ResolveInboundConfigSetting() =>
            new TrojanInboundConfigSetting();
    }
}
