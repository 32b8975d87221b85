/*
 * Allocation options whose initializers supply the values kept when JSON omits a key: strategy
 * "always", refresh 5, concurrency 3.
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Inbound;

public class AllocateConfig
{
    [JsonPropertyName("strategy")]
    public string Strategy { get; set; } = "always";

    [JsonPropertyName("refresh")]
    public int Refresh { get; set; } = 5;

    [JsonPropertyName("concurrency")]
    public int Concurrency { get; set; } = 3;
}
