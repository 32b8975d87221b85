/*
 * Binds the shared generator contract to RoutingConfig and, in a separate interface, to the
 * SingBoxRoutingConfig model.
 */
using IxmeZa.Core.Generators.Config.Abstractions;
using IxmeZa.Core.Models.Config.Routing;

namespace IxmeZa.Core.Generators.Config.Routing
{
    public interface IRoutingConfigGenerator : IConfigGenerator<RoutingConfig> { }

    public interface ISingBoxRoutingConfigGenerator : IConfigGenerator<SingBoxRoutingConfig> { }
}
