using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Outbound
{
    public class SingBoxTransportHeaderConfig
    {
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
        [JsonPropertyName("enabled")]
        public bool Enabled { get; set; } = true;
    }
}
