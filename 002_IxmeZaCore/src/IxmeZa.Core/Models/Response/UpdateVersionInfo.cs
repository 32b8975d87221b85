/*
 * JSON model of the latest release the server reports; AppVersionInfo compares its Version with
 * the running one.
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Response
{
    public class UpdateVersionInfo
    {
        [JsonPropertyName("version")]
        public string Version { get; set; }

        [JsonPropertyName("download_url")]
        public string DownloadUrl { get; set; }

        [JsonPropertyName("force_update")]
        public bool ForceUpdate { get; set; }
    }
}
