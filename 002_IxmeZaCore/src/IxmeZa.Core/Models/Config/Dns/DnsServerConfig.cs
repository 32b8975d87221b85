/*
 * Settings for one DNS server, filled by System.Text.Json from JSON keys; Port and SkipFallback
 * are nullable so a missing key stays distinct from 0 or false.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Dns
{
    public class DnsServerConfig
    {
        [JsonPropertyName("address")]
        public string Address { get; set; }

        [JsonPropertyName("port")]
        public int? Port { get; set; }

        [JsonPropertyName("skipFallback")]
        public bool? SkipFallback { get; set; }

        [JsonPropertyName("clientIP")]
        public string ClientIp { get; set; }

        /// <summary>
        /// Domains and ExpectIPs start empty, so a missing key gives an empty list instead of null.
        /// </summary>
        [JsonPropertyName("domains")]
        public List<string> Domains { get; set; } = new();

        [JsonPropertyName("expectIPs")]
        public List<string> ExpectIPs { get; set; } = new();
    }
}
