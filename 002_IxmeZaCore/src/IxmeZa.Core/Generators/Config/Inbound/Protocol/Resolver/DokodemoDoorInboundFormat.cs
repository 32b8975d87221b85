using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxmeZa.Core.Models.Config.Inbound.Abstractions;
using IxmeZa.Core.Models.Config.Inbound.DokodemoDoor;

namespace IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver
{
    /// <summary>
    ///     Dokodemo-door config generator.
    /// </summary>
    public class DokodemoDoorInboundFormat : BaseInboundProtocolFormat, IInboundProtocolFormat
    {
        /// <inheritdoc />
        public override InboundProtocolEnum ResolveProtocol() => InboundProtocolEnum.DokodemoDoor;

        /// <inheritdoc />
        public override string ResolveProtocolType() => "dokodemo-door";

        /// <inheritdoc />
        public override InboundConfigSetting ResolveInboundConfigSetting() => new DokodemoDoorInboundConfigSetting();
    }
}
