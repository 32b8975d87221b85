using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Response
{
    /// <summary>
    ///     The envelope of every answer of the account API.
    /// </summary>
    public class CommonResponse<T>
    {
        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("message")]
        public string Message { get; set; }

        [JsonPropertyName("data")]
        public T Data { get; set; }

        [JsonPropertyName("timestamp")]
        public long? Timestamp { get; set; }
    }
}
