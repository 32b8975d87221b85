/*
 * Defines two logging shapes. LoggingConfig carries access and error targets, a level, DNS logging
 * and address masking, all left null unless set. SingBoxLoggingConfig keeps only a level string.
 */
using System.Text.Json.Serialization;

namespace IxmeZa.Core.Models.Config.Logging;

public class LoggingConfig
{
    [JsonPropertyName("access")]
    public string Access { get; set; }

    [JsonPropertyName("error")]
    public string Error { get; set; }

    [JsonPropertyName("loglevel")]
    public string LogLevel { get; set; }

    [JsonPropertyName("dnsLog")]
    public bool? DnsLog { get; set; }

    [JsonPropertyName("maskAddress")]
    public string MaskAddress { get; set; }
}

public class SingBoxLoggingConfig
{
    [JsonPropertyName("level")]
    public string Level { get; set; }
}
