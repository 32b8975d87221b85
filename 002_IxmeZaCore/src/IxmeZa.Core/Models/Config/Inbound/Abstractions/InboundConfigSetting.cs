/*
 * Base type for every protocol-specific inbound settings object. InboundConfig.Settings holds it,
 * and the attribute list lets System.Text.Json write whichever of the eight listed subtypes is
 * stored using that subtype's own properties.
 */
using IxmeZa.Core.Models.Config.Inbound.DokodemoDoor;
using IxmeZa.Core.Models.Config.Inbound.Http;
using IxmeZa.Core.Models.Config.Inbound.Shadowsocks;
using IxmeZa.Core.Models.Config.Inbound.Socks;
using IxmeZa.Core.Models.Config.Inbound.Trojan;
using IxmeZa.Core.Models.Config.Inbound.VLess;
using IxmeZa.Core.Models.Config.Inbound.VMess;
using IxmeZa.Core.Models.Config.Inbound.Wireguard;
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Inbound.Abstractions;

/// <summary>
/// No type discriminator is given, so the written JSON carries no field naming the subtype.
/// </summary>
[JsonDerivedType(typeof(DokodemoDoorInboundConfigSetting))]
[JsonDerivedType(typeof(HttpInboundConfigSetting))]
[JsonDerivedType(typeof(ShadowsocksInboundConfigSetting))]
[JsonDerivedType(typeof(SocksInboundConfigSetting))]
[JsonDerivedType(typeof(TrojanInboundConfigSetting))]
[JsonDerivedType(typeof(VLessInboundConfigSetting))]
[JsonDerivedType(typeof(VMessInboundConfigSetting))]
[JsonDerivedType(typeof(WireguardInboundConfigSetting))]
public abstract class InboundConfigSetting { }
