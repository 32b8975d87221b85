/*
 * A user and pass credential pair; the required modifier makes both mandatory at construction and
 * deserialization.
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Inbound;

public class AccountConfig
{
    [JsonPropertyName("user")]
    public required string User { get; set; }

    [JsonPropertyName("pass")]
    public required string Password { get; set; }
}
