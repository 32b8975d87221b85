/*
 * Single required target string, written under the key to.
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Inbound.VMess;

public class VMessDetourConfig
{
    [JsonPropertyName("to")]
    public required string To { get; set; }
}
