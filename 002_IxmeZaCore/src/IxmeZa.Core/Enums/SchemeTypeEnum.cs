/*
 * Values that CoreConstants.Protocols.SchemeDictionary maps URI schemes onto, one entry for each.
 */
namespace IxmeZa.Core.Enums
{
    public enum SchemeTypeEnum
    {
        Shadowsocks,
        Trojan,
        Vless,
        Https,
        Http
    }
}
