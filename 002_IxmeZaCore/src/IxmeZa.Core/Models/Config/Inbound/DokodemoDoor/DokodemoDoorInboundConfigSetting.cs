/*
 * An empty settings type for this inbound that adds nothing to its base.
 */
using IxmeZa.Core.Models.Config.Inbound.Abstractions;

namespace IxmeZa.Core.Models.Config.Inbound.DokodemoDoor;

public class DokodemoDoorInboundConfigSetting : InboundConfigSetting
{
}
