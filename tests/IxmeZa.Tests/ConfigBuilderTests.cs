using System.Text;
using System.Text.Json.Nodes;
using IxmeZa.Core.Generators.Config.Builder;
using IxmeZa.Core.Generators.Config.Outbound;

namespace IxmeZa.Tests;

public class ConfigBuilderTests
{
    private static JsonNode Xray(string uri) =>
        JsonNode.Parse(ConfigBuilder.Create().ConfigureOutbound(new OutboundConfigGenerator(new Uri(uri))).BuildJson())!["outbounds"]![0]!;

    private static JsonNode SingBox(string uri) =>
        JsonNode.Parse(ConfigBuilder.Create().ConfigureSingBoxOutbound(new SingBoxOutboundConfigGenerator(new Uri(uri))).BuildSingBoxJson())!["outbounds"]![0]!;

    [Fact]
    public void Shadowsocks_uri_with_unpadded_user_info_gives_method_and_password()
    {
        var userInfo = Convert.ToBase64String(Encoding.UTF8.GetBytes("aes-256-gcm:secret1")).TrimEnd('=');
        var uri = $"ss://{userInfo}@127.0.0.1:8388#tokyo";

        var xray = Xray(uri);
        Assert.Equal("shadowsocks", (string)xray["protocol"]!);
        var server = xray["settings"]!["servers"]![0]!;
        Assert.Equal("aes-256-gcm", (string)server["method"]!);
        Assert.Equal("secret1", (string)server["password"]!);
        Assert.Equal(8388, (int)server["port"]!);

        var singBox = SingBox(uri);
        Assert.Equal("shadowsocks", (string)singBox["type"]!);
        Assert.Equal("secret1", (string)singBox["password"]!);
        Assert.Equal(8388, (int)singBox["server_port"]!);

        // the URL-safe base64 alphabet
        var urlSafe = $"ss://{Convert.ToBase64String(Encoding.UTF8.GetBytes("aes-256-gcm:pa?ss>")).Replace('/', '_').Replace('+', '-')}@127.0.0.1:8388";
        Assert.Equal("pa?ss>", (string)Xray(urlSafe)["settings"]!["servers"]![0]!["password"]!);
        Assert.Equal("pa?ss>", (string)SingBox(urlSafe)["password"]!);
    }

    [Fact]
    public void Trojan_uri_takes_peer_as_server_name_and_allow_insecure()
    {
        const string uri = "trojan://pass%40word@127.0.0.1:443?peer=example.org&allowInsecure=1";

        var xray = Xray(uri);
        Assert.Equal("trojan", (string)xray["protocol"]!);
        Assert.Equal("pass@word", (string)xray["settings"]!["servers"]![0]!["password"]!);
        Assert.Equal("example.org", (string)xray["streamSettings"]!["tlsSettings"]!["serverName"]!);
        Assert.True((bool)xray["streamSettings"]!["tlsSettings"]!["allowInsecure"]!);

        var singBox = SingBox(uri);
        Assert.Equal("example.org", (string)singBox["tls"]!["server_name"]!);
        Assert.True((bool)singBox["tls"]!["insecure"]!);
    }

    [Fact]
    public void Vless_uri_with_reality_gives_reality_settings()
    {
        const string uri = "vless://0b6e2d4c-1111-2222-3333-444455556666@127.0.0.1:443?security=reality&type=tcp&sni=www.example.com&pbk=PUBKEY&sid=ab12&fp=chrome&flow=xtls-rprx-vision";

        var xray = Xray(uri);
        var stream = xray["streamSettings"]!;
        Assert.Equal("reality", (string)stream["security"]!);
        Assert.Null(stream["tlsSettings"]);
        Assert.Equal("PUBKEY", (string)stream["realitySettings"]!["publicKey"]!);
        Assert.Equal("www.example.com", (string)stream["realitySettings"]!["serverName"]!);
        Assert.Equal("xtls-rprx-vision", (string)xray["settings"]!["vnext"]![0]!["users"]![0]!["flow"]!);

        var singBox = SingBox(uri);
        Assert.Equal("PUBKEY", (string)singBox["tls"]!["reality"]!["public_key"]!);
        Assert.Equal("chrome", (string)singBox["tls"]!["utls"]!["fingerprint"]!);
        Assert.Null(singBox["transport"]);
    }

    [Fact]
    public void Vless_uri_without_reality_gives_tls_and_websocket()
    {
        const string uri = "vless://0b6e2d4c-1111-2222-3333-444455556666@127.0.0.1:443?security=tls&type=ws&host=cdn.example.com";

        var stream = Xray(uri)["streamSettings"]!;
        Assert.Equal("tls", (string)stream["security"]!);
        Assert.Equal("ws", (string)stream["network"]!);
        Assert.Equal("cdn.example.com", (string)stream["tlsSettings"]!["serverName"]!);
        Assert.Null(stream["realitySettings"]);

        var singBox = SingBox(uri);
        Assert.Null(singBox["tls"]!["reality"]);
        Assert.Equal("ws", (string)singBox["transport"]!["type"]!);
        Assert.Equal("cdn.example.com", (string)singBox["transport"]!["headers"]!["Host"]!);

        // a plain link, with no security parameter
        const string plain = "vless://0b6e2d4c-1111-2222-3333-444455556666@127.0.0.1:443?type=tcp";
        Assert.Equal("tcp", (string)Xray(plain)["streamSettings"]!["network"]!);
        Assert.Equal("vless", (string)SingBox(plain)["type"]!);
    }
}
