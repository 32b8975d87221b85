using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxmeZa.Core.Models.Config.Inbound.Abstractions;
using IxmeZa.Core.Models.Config.Inbound.VLess;

namespace IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver
{
    /// <summary>
    ///     VLessInboundFormat
    /// </summary>
    public class VLessInboundFormat : BaseInboundProtocolFormat, IInboundProtocolFormat
    {
        /// <inheritdoc />
        public override InboundProtocolEnum ResolveProtocol() => InboundProtocolEnum.Vless;

        /// <inheritdoc />
        public override InboundConfigSetting ResolveInboundConfigSetting() => new VLessInboundConfigSetting();
    }
}
