/*
 * Binds the shared generator contract to LoggingConfig and, in a separate interface, to
 * SingBoxLoggingConfig.
 */
using IxmeZa.Core.Generators.Config.Abstractions;
using IxmeZa.Core.Models.Config.Logging;

namespace IxmeZa.Core.Generators.Config.Logging
{
    public interface ILogConfigGenerator : IConfigGenerator<LoggingConfig> { }

    public interface ISingBoxLogConfigGenerator : IConfigGenerator<SingBoxLoggingConfig> { }
}
