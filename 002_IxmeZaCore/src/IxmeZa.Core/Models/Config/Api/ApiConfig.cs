/*
 * Settings object that System.Text.Json fills from the JSON keys tag, listen and services.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Api
{
    public class ApiConfig
    {
        [JsonPropertyName("tag")]
        public string Tag { get; set; }

        [JsonPropertyName("listen")]
        public string Listen { get; set; }

        /// <summary>
        /// A missing services key leaves this empty list in place rather than null.
        /// </summary>
        [JsonPropertyName("services")]
        public List<string> Services { get; set; } = new();
    }
}
