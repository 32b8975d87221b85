/*
 * JSON models of an outbound's transport: the network, the security layer with its TLS or REALITY
 * options, and the mux setting. OutboundConfig.StreamSettings and OutboundConfig.Mux use these
 * types.
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Transport
{
    public class StreamConfigSetting
    {
        [JsonPropertyName("network")]
        public string Network { get; set; }

        [JsonPropertyName("security")]
        public string Security { get; set; }

        /// <summary>
        /// TlsSettings and RealitySettings are separate properties; either one may stay null.
        /// </summary>
        [JsonPropertyName("tlsSettings")]
        public TlsConfig TlsSettings { get; set; }

        [JsonPropertyName("realitySettings")]
        public RealityConfig RealitySettings { get; set; }
    }

    public class TlsConfig
    {
        [JsonPropertyName("serverName")]
        public string ServerName { get; set; }

        [JsonPropertyName("allowInsecure")]
        public bool AllowInsecure { get; set; }
    }

    public class RealityConfig
    {
        [JsonPropertyName("show")]
        public bool Show { get; set; }

        [JsonPropertyName("fingerprint")]
        public string Fingerprint { get; set; }

        [JsonPropertyName("serverName")]
        public string ServerName { get; set; }

        [JsonPropertyName("publicKey")]
        public string PublicKey { get; set; }

        /// <summary>
        /// The JSON key is shortId while the property is named ShortIds, and it holds a single
        /// string, not a list.
        /// </summary>
        [JsonPropertyName("shortId")]
        public string ShortIds { get; set; }

        [JsonPropertyName("spiderX")]
        public string SpiderX { get; set; }

        [JsonPropertyName("mldsa65Verify")]
        public string Mldsa65Verify { get; set; }
    }

    public class MuxConfig
    {
        [JsonPropertyName("enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// Concurrency starts at 8 while Enabled starts false, so a new MuxConfig serializes as
        /// disabled with concurrency 8.
        /// </summary>
        [JsonPropertyName("concurrency")]
        public int Concurrency { get; set; } = 8;
    }
}
