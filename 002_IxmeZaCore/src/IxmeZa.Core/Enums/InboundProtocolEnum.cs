/*
 * Description gives the lowercase protocol string. Every member is also a key in
 * CoreConstants.Ports.InboundPorts, so a new member needs a port there.
 */
using System.ComponentModel;

namespace IxmeZa.Core.Enums
{
    public enum InboundProtocolEnum
    {
        [Description("dokodemo-door")]
        DokodemoDoor,
        [Description("http")]
        Http,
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
        Wireguard
    }
}
