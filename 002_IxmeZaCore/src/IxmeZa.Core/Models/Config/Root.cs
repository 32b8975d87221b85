/*
 * JSON model of a subscription's server list, the type AuthInfo.Subscribe carries.
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config
{
    /// <summary>
    ///     The subscription: every server the user may connect to.
    /// </summary>
    public class Root
    {
        /// <summary>
        /// Starts empty, so JSON without a servers key yields no entries rather than null.
        /// </summary>
        [JsonPropertyName("servers")]
        public List<SubscribedServer> Servers { get; set; } = [];
    }

    public class SubscribedServer
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("url")]
        public string Url { get; set; }

        [JsonPropertyName("country")]
        public string Country { get; set; }

        /// <summary>
        /// The JSON key uses snake_case, country_code.
        /// </summary>
        [JsonPropertyName("country_code")]
        public string CountryCode { get; set; }

        /// <summary>
        /// Starts empty when the key is absent.
        /// </summary>
        [JsonPropertyName("categories")]
        public List<string> Categories { get; set; } = [];

        [JsonPropertyName("is_vip")]
        public bool IsVip { get; set; }
    }
}
