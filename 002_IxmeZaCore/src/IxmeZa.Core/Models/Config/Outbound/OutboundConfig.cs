/*
 * JSON model of one outbound entry in an Xray-style config, with protocol-specific settings held
 * as a polymorphic type. Settings is typed as the abstract OutboundConfigSetting. Its subclasses
 * are registered with JsonDerivedType, so System.Text.Json writes the members of the actual
 * settings type. No type discriminator is given, so none is written into the JSON.
 */
using System.Text.Json.Serialization;
using IxmeZa.Core.Models.Config.Outbound.VLess;
using IxmeZa.Core.Models.Config.Transport;

namespace IxmeZa.Core.Models.Config.Outbound
{
    public class OutboundConfig
    {
        [JsonPropertyName("tag")]
        public string Tag { get; set; }

        [JsonPropertyName("protocol")]
        public string Protocol { get; set; }

        [JsonPropertyName("settings")]
        public OutboundConfigSetting Settings { get; set; }

        [JsonPropertyName("streamSettings")]
        public StreamConfigSetting StreamSettings { get; set; }

        [JsonPropertyName("mux")]
        public MuxConfig Mux { get; set; }
    }

    /// <summary>
    /// A new settings class must be registered here too; with polymorphism configured,
    /// System.Text.Json by default refuses to serialize an unregistered derived type.
    /// </summary>
    [JsonDerivedType(typeof(FreedomOutboundConfigSetting))]
    [JsonDerivedType(typeof(BlackholeOutboundConfigSetting))]
    [JsonDerivedType(typeof(ShadowsocksOutboundConfigSetting))]
    [JsonDerivedType(typeof(TrojanOutboundConfigSetting))]
    [JsonDerivedType(typeof(VLessOutboundConfigSetting))]
    [JsonDerivedType(typeof(WireguardOutboundConfigSetting))]
    public abstract class OutboundConfigSetting { }

    /// <summary>
    /// Has no members, so it serializes as an empty object.
    /// </summary>
    public class FreedomOutboundConfigSetting : OutboundConfigSetting { }

    public class BlackholeOutboundConfigSetting : OutboundConfigSetting
    {
        [JsonPropertyName("response")]
        public ResponseConfig Response { get; set; }
    }

    public class ShadowsocksOutboundConfigSetting : OutboundConfigSetting
    {
        /// <summary>
        /// Starts as an empty list, so a new instance serializes servers as [] rather than null.
        /// </summary>
        [JsonPropertyName("servers")]
        public List<ServerConfig> Servers { get; set; } = [];
    }

    public class TrojanOutboundConfigSetting : OutboundConfigSetting
    {
        [JsonPropertyName("servers")]
        public List<ServerConfig> Servers { get; set; } = [];
    }

    /// <summary>
    /// One remote endpoint, used by both the Shadowsocks and Trojan settings lists.
    /// </summary>
    public class ServerConfig
    {
        [JsonPropertyName("address")]
        public string Address { get; set; }

        [JsonPropertyName("port")]
        public int Port { get; set; }

        [JsonPropertyName("method")]
        public string Method { get; set; }

        [JsonPropertyName("password")]
        public string Password { get; set; }

        [JsonPropertyName("level")]
        public int Level { get; set; }
    }
}
