/*
 * Builds the SingBox logging section with a fixed level of "warn" and no input.
 */
using IxmeZa.Core.Generators.Config.Abstractions;
using IxmeZa.Core.Models.Config.Inbound;
using IxmeZa.Core.Models.Config.Logging;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Factory;
using IxmeZa.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;

namespace IxmeZa.Core.Generators.Config.Logging;

/// <summary>
/// Generates logging configuration settings.
/// </summary>
public class SingBoxLoggingConfigGenerator : ISingBoxLogConfigGenerator
{
    /// <summary>
    /// Level here is "warn", while LoggingConfigGenerator uses "warning"; each call returns a new
    /// object.
    /// </summary>
    public SingBoxLoggingConfig Generate() =>
        new() { Level = "warn" };
}
