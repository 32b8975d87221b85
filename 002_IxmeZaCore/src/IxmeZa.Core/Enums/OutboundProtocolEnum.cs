/*
 * Description holds the protocol string. Direct and Block match the CoreConstants.Tags.Outbound
 * strings, and Dns_Out keeps its underscore as "dns_out". Freedom and Direct are separate members
 * with different strings, and so are Blackhole and Block.
 */
using System.ComponentModel;

namespace IxmeZa.Core.Enums
{
    public enum OutboundProtocolEnum
    {
        [Description("blackhole")]
        Blackhole,
        [Description("dns")]
        Dns,
        [Description("freedom")]
        Freedom,
        [Description("http")]
        Http,
        [Description("loopback")]
        Loopback,
        [Description("shadowsocks")]
        Shadowsocks,
        [Description("socks")]
        Socks,
        [Description("trojan")]
        Trojan,
        [Description("vless")]
        Vless,
        [Description("vmess")]
        Vmess,
        [Description("wireguard")]
        Wireguard,
        [Description("direct")]
        Direct,
        [Description("block")]
        Block,
        [Description("dns_out")]
        Dns_Out,
    }
}
