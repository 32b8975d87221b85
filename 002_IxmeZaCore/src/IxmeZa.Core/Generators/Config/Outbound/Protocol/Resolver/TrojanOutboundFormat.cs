using System;
using System.Collections.Generic;
using System.Web;
using IxmeZa.Core.Constants;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;
using IxmeZa.Core.Models.Config.Outbound;
using IxmeZa.Core.Models.Config.Transport;

namespace IxmeZa.Core.Generators.Config.Outbound.Protocol.Resolver;

/// <summary>
/// Implements the IProtocolFormat interface to handle configuration generation for the Trojan protocol.
/// </summary>
public class TrojanOutboundFormat : BaseProtocolFormat, IProtocolFormat
{
    private readonly Uri _uri;

    /// <summary>
    /// Initializes a new instance of the TrojanOutboundFormat class.
    /// </summary>
    public TrojanOutboundFormat(Uri uri)
    {
        // A null URI throws here, so every resolver below can read _uri without a check.
        _uri = uri ?? throw new ArgumentNullException(nameof(uri));
    }        

    /// <summary>
    /// Resolves the protocol used by the configuration.
    /// </summary>
    /// <returns>An OutboundProtocolEnum value representing the Trojan protocol.</returns>
    public override OutboundProtocolEnum ResolveProtocol() => OutboundProtocolEnum.Trojan;

    /// <summary>
    /// Resolves the stream setting for the Trojan protocol configuration.
    /// </summary>
    /// <returns>A StreamConfigSetting object containing the stream configuration settings.</returns>
    public override StreamConfigSetting ResolveStreamSetting()
    {
        // Certificate checks are skipped only when allowInsecure is exactly "1". A missing "peer"
        // leaves ServerName null.
        var queryParameters = HttpUtility.ParseQueryString(_uri.Query);

        var streamConfigSetting = new StreamConfigSetting
        {
            Network = "tcp",
            Security = "tls",
            TlsSettings = new TlsConfig
            {
                AllowInsecure = queryParameters["allowInsecure"] == "1",
                ServerName = queryParameters["peer"]
            }
        };

        return streamConfigSetting;
    }

    /// <summary>
    /// Resolves the outbound configuration settings for the Trojan protocol.
    /// </summary>
    /// <returns>An OutboundConfigSetting object containing the configuration details.</returns>
    public override OutboundConfigSetting ResolveOutboundConfigSetting() =>
        new TrojanOutboundConfigSetting
        {
            Servers = new List<ServerConfig>
            {
                new()
                {
                    // IdnHost gives the ASCII (punycode) form of an internationalized host.
                    // Without an explicit port, Uri.Port is -1 for a scheme it has no default for.
                    Address = _uri.IdnHost,
                    Port = _uri.Port,
                    Password = HttpUtility.UrlDecode(_uri.UserInfo),
                    Level = 1
                }
            }
        };

    /// <summary>
    /// "new" hides the base member, so a caller holding a BaseProtocolFormat reference gets the
    /// base version, not this one.
    /// </summary>
    public new List<SingBoxOutboundConfig> ResolveSingBoxOutBoundConfig()
    {
        // The tag is fixed to "proxy" plus SpeedTestStartingPort, so every call yields the same
        // proxy tag.
        const int port = CoreConstants.Ports.SpeedTestStartingPort;
        string tag = $"proxy{port}";

        var queryParameters = HttpUtility.ParseQueryString(_uri.Query);
                
        var proxy = new SingBoxOutboundConfig()
        {
            Type = ResolveProtocol().ToString().ToLower(),
            Tag = tag,
            Password = HttpUtility.UrlDecode(_uri.UserInfo),
            Server = _uri.IdnHost,
            ServerPort = _uri.Port,
            Tls = new SingBoxTlsConfig()
            {
                ServerName = queryParameters["peer"],
                Insecure = queryParameters["allowInsecure"] == "1"
            }
        };

        // Tags come from lowercased enum names, e.g. Dns_Out gives "dns_out". The list order is
        // proxy, direct, block, dns.
        var direct = new SingBoxOutboundConfig { Type = "direct", Tag = OutboundProtocolEnum.Direct.ToString().ToLower() };
        var block = new SingBoxOutboundConfig { Type = "block", Tag = OutboundProtocolEnum.Block.ToString().ToLower() };
        var dns = new SingBoxOutboundConfig { Type = "dns", Tag = OutboundProtocolEnum.Dns_Out.ToString().ToLower() };

        return new List<SingBoxOutboundConfig> { proxy, direct, block, dns };
    }
}
