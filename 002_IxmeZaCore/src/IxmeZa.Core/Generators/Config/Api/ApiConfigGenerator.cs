using IxmeZa.Core.Models.Config.Api;

namespace IxmeZa.Core.Generators.Config.Api;

/// <summary>
///     Represents an api config generator.
/// </summary>
public class ApiConfigGenerator : IApiConfigGenerator
{
    /// <summary>
    ///     Generates the api config.
    /// </summary>
    /// <returns>The api config.</returns>
    public ApiConfig Generate()
    {
        throw new NotImplementedException();
    }
}
