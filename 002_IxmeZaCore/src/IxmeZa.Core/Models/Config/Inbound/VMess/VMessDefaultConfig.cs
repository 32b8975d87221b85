/*
 * Optional level value that stays null unless set.
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Inbound.VMess;

public class VMessDefaultConfig
{
    [JsonPropertyName("level")]
    public int? Level { get; set; }
}
