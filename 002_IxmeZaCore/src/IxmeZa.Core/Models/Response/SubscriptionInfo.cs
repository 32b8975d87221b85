using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Response
{
    public class SubscriptionInfo
    {
        [JsonPropertyName("user_id")]
        public string UserId { get; set; }

        [JsonPropertyName("email")]
        public string Email { get; set; }

        /// <summary>
        ///     End of the VIP time, in Unix seconds; 0 when the user never had any.
        /// </summary>
        [JsonPropertyName("vip_expired_at")]
        public long VipExpiredAt { get; set; }
    }
}
