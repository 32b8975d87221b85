/*
 * Turns a Shadowsocks URI into outbound settings for two config formats. The URI's user-info holds
 * URL-safe Base64 of "method:password". It is URL-decoded, mapped to standard Base64, padded,
 * decoded and split at the first colon. The host, in its IDN form, and the port come from the URI.
 * ResolveOutboundConfigSetting, ResolveStreamSetting and ResolveMuxConfig feed one outbound entry,
 * while ResolveSingBoxOutBoundConfig returns a whole list.
 */
using System.Text;
using System.Web;
using IxmeZa.Core.Constants;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;
using IxmeZa.Core.Models.Config.Outbound;
using IxmeZa.Core.Models.Config.Transport;

namespace IxmeZa.Core.Generators.Config.Outbound.Protocol.Resolver
{
    public class ShadowsocksOutboundFormat(Uri uri) : IProtocolFormat
    {
        private readonly Uri _uri = uri ?? throw new ArgumentNullException(nameof(uri));

        public OutboundProtocolEnum ResolveProtocol()
        {
            return OutboundProtocolEnum.Shadowsocks;
        }

        public StreamConfigSetting ResolveStreamSetting()
        {
            // Transport is raw, with a TLS block whose server name is the URI host and whose
            // certificate checks are not relaxed.
            return new StreamConfigSetting()
            {
                Network = "raw",
                TlsSettings = new TlsConfig()
                {
                    AllowInsecure = false,
                    ServerName = _uri.IdnHost,
                }
            };
        }

        public OutboundConfigSetting ResolveOutboundConfigSetting()
        {
            // '-' and '_' are the URL-safe Base64 letters. Swapping them for '+' and '/' lets
            // Convert.FromBase64String accept the text.
            var userInfo = HttpUtility.UrlDecode(_uri.UserInfo).Replace('-', '+').Replace('_', '/');

            if (userInfo.Length % 4 > 0)
            {
                // Pads to a multiple of four. For example, a 10-character string has remainder 2
                // and is padded to 10 + 4 - 2 = 12 with two '='.
                userInfo = userInfo.PadRight(userInfo.Length + 4 - (userInfo.Length % 4), '=');
            }

            // The split limit of 2 keeps any further colons inside the password. Invalid Base64
            // throws FormatException. Text without a colon leaves secrets with one element, so
            // reading secrets[1] throws.
            var secrets = Encoding.UTF8.GetString(Convert.FromBase64String(userInfo)).Split(':', 2);
            var (method, password) = (secrets[0], secrets[1]);

            return new ShadowsocksOutboundConfigSetting()
            {
                Servers =
                [
                    new ServerConfig
                    {
                        Address = _uri.IdnHost,
                        Port = _uri.Port,
                        Method = method,
                        Password = password,
                        Level = 1
                    }
                ]
            };
        }

        public MuxConfig? ResolveMuxConfig()
        {
            return new MuxConfig()
            {
                Enabled = false,
                Concurrency = -1
            };
        }

        public List<SingBoxOutboundConfig> ResolveSingBoxOutBoundConfig()
        {
            var userInfo = HttpUtility.UrlDecode(_uri.UserInfo).Replace('-', '+').Replace('_', '/');

            if (userInfo.Length % 4 > 0)
            {
                userInfo = userInfo.PadRight(userInfo.Length + 4 - (userInfo.Length % 4), '=');
            }

            var secrets = Encoding.UTF8.GetString(Convert.FromBase64String(userInfo)).Split(':', 2);
            var (method, password) = (secrets[0], secrets[1]);

            // The proxy entry uses the shared Proxy tag. The other three tags are lower-cased enum
            // names, so Dns_Out gives "dns_out", the outbound that the sing-box routing rules send
            // DNS to.
            return
            [
                new()
                {
                    Type =  ResolveProtocol().ToString().ToLower(),
                    Tag = CoreConstants.Tags.Outbound.Proxy,
                    Method = method,
                    Password = password,
                    Server = _uri.IdnHost,
                    ServerPort = _uri.Port,
                },
                new()
                {
                    Type = "direct",
                    Tag = OutboundProtocolEnum.Direct.ToString().ToLower(),
                },
                new()
                {
                    Type = "block",
                    Tag = OutboundProtocolEnum.Block.ToString().ToLower(),
                },
                new()
                {
                    Type = "dns",
                    Tag = OutboundProtocolEnum.Dns_Out.ToString().ToLower(),
                },
            ];
        }
    }
}
