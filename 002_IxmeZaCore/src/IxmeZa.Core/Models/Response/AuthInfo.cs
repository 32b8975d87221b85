/*
 * JSON model of an auth answer: the account, its external credentials, and optionally the
 * subscription profile and the server list.
 */
using System.Text.Json.Serialization;
using IxmeZa.Core.Models.Config;

namespace IxmeZa.Core.Models.Response
{
    public class AuthInfo
    {
        [JsonPropertyName("email")]
        public string Email { get; set; }

        [JsonPropertyName("auth_data")]
        public string AuthData { get; set; }

        [JsonPropertyName("external_id")]
        public string ExternalId { get; set; }

        [JsonPropertyName("external_token")]
        public string ExternalToken { get; set; }

        /// <summary>
        /// Profile and Subscribe may be absent from the answer and stay null.
        /// </summary>
        [JsonPropertyName("profile")]
        public SubscriptionInfo? Profile { get; set; }

        [JsonPropertyName("subscribe")]
        public Root? Subscribe { get; set; }
    }
}
