/*
 * Formatter for the blackhole protocol: it reports Blackhole, builds a setting whose response type
 * is "none" and supplies no stream settings.
 */
using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;
using IxmeZa.Core.Models.Config.Outbound;
using IxmeZa.Core.Models.Config.Transport;

namespace IxmeZa.Core.Generators.Config.Outbound.Protocol.Resolver
{
    public class BlackholeOutboundFormat : BaseProtocolFormat, IProtocolFormat
    {
        public override OutboundProtocolEnum ResolveProtocol()
        {
            return OutboundProtocolEnum.Blackhole;
        }

        public override OutboundConfigSetting ResolveOutboundConfigSetting()
        {
            return new BlackholeOutboundConfigSetting()
            {
                Response = new ResponseConfig()
                {
                    Type = "none"
                }
            };
        }

        /// <summary>
        /// The generators assign this null straight into StreamSettings, so the outbound gets no
        /// transport settings.
        /// </summary>
        public override StreamConfigSetting ResolveStreamSetting() => null;
    }
}
