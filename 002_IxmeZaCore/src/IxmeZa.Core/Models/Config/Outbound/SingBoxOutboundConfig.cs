/*
 * Describes one outbound connection as a tree of plain objects that System.Text.Json maps to and
 * from the JSON keys named in the attributes. An outbound holds optional TLS and transport
 * settings. TLS in turn holds Reality and uTLS blocks, and the transport holds a headers block.
 * The classes carry no logic and every property is settable, so callers can fill them in any
 * order.
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Outbound
{
    public class SingBoxTransportHeaderConfig
    {
        /// <summary>
        /// The JSON key is "Host" with a capital H, unlike the lowercase keys elsewhere, because
        /// the attribute name is used exactly as written.
        /// </summary>
        [JsonPropertyName("Host")]
        public string Host { get; set; }
    }

    public class SingBoxTlsConfig
    {
        [JsonPropertyName("server_name")]
        public string ServerName { get; set; }
        [JsonPropertyName("insecure")]
        public bool Insecure { get; set; }
        [JsonPropertyName("reality")]
        public SingBoxRealityConfig Reality { get; set; }
        [JsonPropertyName("utls")]
        public SingBoxUtlsConfig Utls { get; set; }
        /// <summary>
        /// Defaults to true, so a newly created TLS object reads as enabled unless a caller sets it
        /// to false. The other boolean flags in this file default to false.
        /// </summary>
        [JsonPropertyName("enabled")]
        public bool Enabled { get; set; } = true;
    }

    public class SingBoxOutboundConfig
    {
        [JsonPropertyName("type")]
        public string Type { get; set; }
        [JsonPropertyName("tag")]
        public string Tag { get; set; }
        [JsonPropertyName("server")]
        public string Server { get; set; }
        /// <summary>
        /// Nullable, so an outbound without a port can be left unset instead of carrying 0.
        /// </summary>
        [JsonPropertyName("server_port")]
        public int? ServerPort { get; set; }
        [JsonPropertyName("method")]
        public string Method { get; set; }
        [JsonPropertyName("password")]
        public string Password { get; set; }
        [JsonPropertyName("uuid")]
        public string Uuid { get; set; }
        [JsonPropertyName("flow")]
        public string Flow { get; set; }
        [JsonPropertyName("tls")]
        public SingBoxTlsConfig Tls { get; set; }
        [JsonPropertyName("transport")]
        public SingBoxTransportConfig Transport { get; set; }
    }

    public class SingBoxRealityConfig
    {
        [JsonPropertyName("enabled")]
        public bool Enabled { get; set; }
        /// <summary>
        /// Maps to the "public_key" key; the spelling of the C# property does not affect the JSON.
        /// </summary>
        [JsonPropertyName("public_key")]
        public string Publickey { get; set; }
        [JsonPropertyName("short_id")]
        public string ShortId { get; set; }
    }

    public class SingBoxUtlsConfig
    {
        [JsonPropertyName("enabled")]
        public bool Enabled { get; set; }
        [JsonPropertyName("fingerprint")]
        public string Fingerprint { get; set; }
    }

    public class SingBoxTransportConfig
    {
        [JsonPropertyName("type")]
        public string Type { get; set; }
        [JsonPropertyName("path")]
        public string Path { get; set; }
        [JsonPropertyName("headers")]
        public SingBoxTransportHeaderConfig Headers { get; set; }
    }
}
