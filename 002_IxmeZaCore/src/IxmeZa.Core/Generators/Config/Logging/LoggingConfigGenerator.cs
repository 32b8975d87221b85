/*
 * Builds a logging section whose level is always "warning".
 */
using IxmeZa.Core.Generators.Config.Abstractions;
using IxmeZa.Core.Models.Config.Logging;

namespace IxmeZa.Core.Generators.Config.Logging;

/// <summary>
/// Generates logging configuration settings.
/// </summary>
public class LoggingConfigGenerator : ILogConfigGenerator
{    
    /// <summary>
    /// A new object per call; only LogLevel is set.
    /// </summary>
    public LoggingConfig Generate() =>
        new() { LogLevel = "warning" };
}
