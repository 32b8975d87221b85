/*
 * Default behaviour shared by the inbound format classes: a subclass names its protocol and
 * settings, and the base derives the rest from that enum value. The type string and default tag
 * are the lowercased enum name, the port comes from a per-protocol table unless one is given, and
 * the listen address is the loopback constant.
 */
using IxmeZa.Core.Constants;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Models.Config.Inbound.Abstractions;

namespace IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions
{
    /// <summary>
    ///     BaseInboundProtocolFormat.
    /// </summary>
    public abstract class BaseInboundProtocolFormat : IInboundProtocolFormat
    {
        /// <inheritdoc />
        public abstract InboundProtocolEnum ResolveProtocol();

        /// <inheritdoc />
        public virtual string ResolveProtocolType() => ResolveProtocol().ToString().ToLower();

        /// <inheritdoc />
        public virtual int ResolvePort(int? customPort = null)
        {
            // A supplied port wins even when it is zero; only null falls back to the protocol's
            // entry in InboundPorts.
            return customPort ?? CoreConstants.Ports.InboundPorts[ResolveProtocol()];
        }

        /// <inheritdoc />
        public virtual string ResolveListeningIp() => CoreConstants.Urls.Loopback;

        /// <inheritdoc />
        public string ResolveTag(string customTag = null) => customTag ?? ResolveProtocol().ToString().ToLower();

        /// <inheritdoc />
        public abstract InboundConfigSetting ResolveInboundConfigSetting();
    }
}
