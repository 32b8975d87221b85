/*
 * Carries only a tag, read from and written to the JSON key tag.
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Outbound;

public class ProxyConfigSetting
{
    [JsonPropertyName("tag")]
    public string Tag { get; set; }
}
