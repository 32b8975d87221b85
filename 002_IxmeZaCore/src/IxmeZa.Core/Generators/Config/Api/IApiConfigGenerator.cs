/*
 * Fixes the shared config-generator contract to the ApiConfig model type.
 */
using IxmeZa.Core.Generators.Config.Abstractions;
using IxmeZa.Core.Models.Config.Api;

namespace IxmeZa.Core.Generators.Config.Api
{
    public interface IApiConfigGenerator : IConfigGenerator<ApiConfig> { }
}
