/*
 * Holds a response type, which stays "none" unless JSON or code sets another value.
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Outbound;

public class ResponseConfig
{
    [JsonPropertyName("type")]
    public string Type { get; set; } = "none";
}
