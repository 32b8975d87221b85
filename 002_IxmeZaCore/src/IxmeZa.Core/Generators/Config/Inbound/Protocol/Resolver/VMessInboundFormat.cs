using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxmeZa.Core.Models.Config.Inbound.Abstractions;
using IxmeZa.Core.Models.Config.Inbound.VMess;

namespace IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver
{
    /// <summary>
    ///     VMessProtocolFormat
    /// </summary>
    public class VMessInboundFormat : BaseInboundProtocolFormat, IInboundProtocolFormat
    {
        /// <inheritdoc />
        public override InboundProtocolEnum ResolveProtocol() => InboundProtocolEnum.Vmess;

        /// <inheritdoc />
        public override InboundConfigSetting ResolveInboundConfigSetting() =>
            new VMessInboundConfigSetting
            {
                Detour = new VMessDetourConfig
                {
                    To = ResolveTag()
                }
            };
    }
}
