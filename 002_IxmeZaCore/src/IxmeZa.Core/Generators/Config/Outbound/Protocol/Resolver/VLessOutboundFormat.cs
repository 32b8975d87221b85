/*
 * Turns a VLESS share URI into two shapes of outbound settings: the
 * StreamConfigSetting/OutboundConfigSetting pair, and a sing-box outbound list. Every method reads
 * the same stored Uri. The host and port give the server, the user-info part gives the user id,
 * and the query's "security" value picks a REALITY setup or a TLS one. Nothing changes after
 * construction, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Web;
using IxmeZa.Core.Constants;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;
using IxmeZa.Core.Models.Config.Outbound;
using IxmeZa.Core.Models.Config.Outbound.VLess;
using IxmeZa.Core.Models.Config.Transport;

namespace IxmeZa.Core.Generators.Config.Outbound.Protocol.Resolver;

/// <summary>
/// Implements the IProtocolFormat interface to handle configuration generation for the VLess protocol.
/// </summary>
public class VLessOutboundFormat(Uri uri) : IProtocolFormat
{
    /// <summary>
    /// A null Uri throws here, so the resolve methods use _uri without checks.
    /// </summary>
    private readonly Uri _uri = uri ?? throw new ArgumentNullException(nameof(uri));

    /// <inheritdoc />
    public OutboundProtocolEnum ResolveProtocol()
    {
        return OutboundProtocolEnum.Vless;
    }

    /// <inheritdoc />
    public StreamConfigSetting ResolveStreamSetting()
    {
        var queryParameters = HttpUtility.ParseQueryString(_uri.Query);
        // The ?. and ToLower make the test case-insensitive and null-tolerant. "security=Reality"
        // gives true. A missing parameter gives null, which is not equal to "reality", so the TLS
        // branch is taken.
        var isRealityEnabled = queryParameters["security"]?.ToLower() == "reality";

        // Exactly one of TlsSettings and RealitySettings is filled, matching Security. In the
        // REALITY branch each missing parameter becomes an empty string before unescaping, and
        // ServerName comes from "sni". The TLS branch reads "host" instead.
        var streamConfigSetting = new StreamConfigSetting
        {
            Network = queryParameters["type"]!,
            Security = isRealityEnabled ? "reality" : "tls",
            TlsSettings = !isRealityEnabled
                ? new TlsConfig { AllowInsecure = false, ServerName = queryParameters["host"] }
                : null,
            RealitySettings = !isRealityEnabled
                ? null
                : new RealityConfig
                {
                    Fingerprint = Uri.UnescapeDataString(queryParameters["fp"] ?? ""),
                    ServerName = queryParameters["sni"],
                    PublicKey = Uri.UnescapeDataString(queryParameters["pbk"] ?? ""),
                    ShortIds = Uri.UnescapeDataString(queryParameters["sid"] ?? ""),
                    SpiderX = Uri.UnescapeDataString(queryParameters["spx"] ?? ""),
                    Mldsa65Verify = Uri.UnescapeDataString(queryParameters["pqv"] ?? ""),
                    Show = false
                }
        };

        return streamConfigSetting;
    }

    /// <inheritdoc />
    public OutboundConfigSetting ResolveOutboundConfigSetting() =>
        new VLessOutboundConfigSetting
        {
            Vnext = new List<VLessOutboundServerConfig>
            {
                new()
                {
                    Address = _uri.IdnHost,
                    Port = _uri.Port,
                    Users = new List<VLessOutboundUserConfig>
                    {
                        new()
                        {
                            // The raw user-info text before '@' is used as the id as-is. Flow
                            // becomes an empty string when the query has none.
                            Id = _uri.UserInfo,
                            Flow = Uri.UnescapeDataString(HttpUtility.ParseQueryString(_uri.Query)["flow"] ?? "")
                        }
                    }
                }
            }
        };

    /// <inheritdoc />
    public MuxConfig ResolveMuxConfig() => new();

    /// <summary>
    /// Returns four entries in a fixed order: the proxy built from the URI, then the direct, block
    /// and dns entries.
    /// </summary>
    public List<SingBoxOutboundConfig> ResolveSingBoxOutBoundConfig()
    {
        const int port = CoreConstants.Ports.SpeedTestStartingPort;
        // The tag comes only from a constant, so every call yields the same proxy tag whatever the
        // URI.
        string tag = $"proxy{port}";

        var queryParameters = HttpUtility.ParseQueryString(_uri.Query);
        var isRealityEnabled = queryParameters["security"]?.ToLower() == "reality";

        // TLS is always enabled. With REALITY, the server name comes from "sni", Reality and Utls
        // are filled from "pbk", "sid" and "fp", and no transport is set. Otherwise, the server
        // name comes from "host", Reality and Utls stay null, and a WebSocket transport on path
        // "/" carries "host" as its Host header.
        var proxy = new SingBoxOutboundConfig
        {
            Type = ResolveProtocol().ToString().ToLower(),
            Tag = tag,
            Uuid = _uri.UserInfo,
            Flow = Uri.UnescapeDataString(HttpUtility.ParseQueryString(_uri.Query)["flow"] ?? ""),
            Server = _uri.IdnHost,
            ServerPort = _uri.Port,
            Tls = new SingBoxTlsConfig()
            {
                Enabled = true,
                ServerName = isRealityEnabled ? queryParameters["sni"] : queryParameters["host"],
                Insecure = false,
                Reality = !isRealityEnabled
                    ? null
                    : new SingBoxRealityConfig()
                    {
                        Enabled = true,
                        Publickey = Uri.UnescapeDataString(queryParameters["pbk"] ?? ""),
                        ShortId = Uri.UnescapeDataString(queryParameters["sid"] ?? "")
                    },
                Utls = !isRealityEnabled
                    ? null
                    : new SingBoxUtlsConfig()
                    {
                        Enabled = true,
                        Fingerprint = Uri.UnescapeDataString(queryParameters["fp"] ?? "")
                    }
            },
            Transport = !isRealityEnabled
                ? new SingBoxTransportConfig()
                {
                    Type = "ws",
                    Path = "/",
                    Headers = new SingBoxTransportHeaderConfig()
                    {
                        Host = queryParameters["host"]
                    }
                }
                : null
        };

        // Fixed-entry tags are lower-cased enum names; for example, Dns_Out becomes "dns_out".
        var direct = new SingBoxOutboundConfig
        { Type = "direct", Tag = OutboundProtocolEnum.Direct.ToString().ToLower() };
        var block = new SingBoxOutboundConfig
        { Type = "block", Tag = OutboundProtocolEnum.Block.ToString().ToLower() };
        var dns = new SingBoxOutboundConfig
        { Type = "dns", Tag = OutboundProtocolEnum.Dns_Out.ToString().ToLower() };

        return new List<SingBoxOutboundConfig>
        { proxy, direct, block, dns };
    }
}
