/*
 * Assembles two separate proxy configs, an Xray one and a sing-box one, through a fluent chain.
 * Create returns an empty builder, each Configure call asks a generator for one section and stores
 * it, and Build or a JSON method returns the result. The Xray methods fill one object and the
 * SingBox methods fill the other, so the two never mix. A section that is never configured keeps
 * the config type's default, and null sections are left out of the JSON. Calling the same
 * Configure method twice replaces the earlier section.
 */
using IxmeZa.Core.Extensions;
using IxmeZa.Core.Generators.Config.Api;
using IxmeZa.Core.Generators.Config.Dns;
using IxmeZa.Core.Generators.Config.Inbound;
using IxmeZa.Core.Generators.Config.Logging;
using IxmeZa.Core.Generators.Config.Outbound;
using IxmeZa.Core.Generators.Config.Routing;
using IxmeZa.Core.Models.Config;

namespace IxmeZa.Core.Generators.Config.Builder
{
    /// <summary>
    ///     This class is used to build all of the sections of the Xray configs.
    /// </summary>
    public class ConfigBuilder
    {
        /// <summary>
        /// Build hands out this same instance, so a Configure call made after Build still changes
        /// the config that was returned.
        /// </summary>
        private readonly XrayConfig _config = new();
        private readonly SingboxConfig _singBoxConfig = new();

        /// <summary>
        /// Private, so every builder starts from Create with two fresh, empty configs.
        /// </summary>
        private ConfigBuilder()
        {
        }

        public static ConfigBuilder Create() => new();

        public ConfigBuilder ConfigureLog(ILogConfigGenerator configGenerator)
        {
            // The generator runs at this point, not at Build time, so its output reflects the
            // state of its inputs when this method is called.
            _config.Log = configGenerator.Generate();
            return this;
        }

        public ConfigBuilder ConfigureSingBoxLog(ISingBoxLogConfigGenerator configGenerator)
        {
            _singBoxConfig.Log = configGenerator.Generate();
            return this;
        }

        public ConfigBuilder ConfigureApi(IApiConfigGenerator configGenerator)
        {
            _config.Api = configGenerator.Generate();
            return this;
        }

        public ConfigBuilder ConfigureInbound(IInboundConfigGenerator configGenerator)
        {
            // Replaces the whole inbound list with the generator's list; nothing is merged with an
            // earlier call.
            _config.Inbounds = configGenerator.Generate();
            return this;
        }

        public ConfigBuilder ConfigureSingBoxInbound(ISingBoxInboundConfigGenerator configGenerator)
        {
            _singBoxConfig.Inbounds = configGenerator.Generate();
            return this;
        }

        public ConfigBuilder ConfigureOutbound(IOutboundConfigGenerator configGenerator)
        {
            _config.Outbounds = configGenerator.Generate();
            return this;
        }

        public ConfigBuilder ConfigureSingBoxOutbound(ISingBoxOutboundConfigGenerator configGenerator)
        {
            _singBoxConfig.Outbounds = configGenerator.Generate();
            return this;
        }

        public ConfigBuilder ConfigureDns(IDnsConfigGenerator configGenerator)
        {
            _config.Dns = configGenerator.Generate();
            return this;
        }

        public ConfigBuilder ConfigureSingBoxDns(ISingBoxDnsConfigGenerator configGenerator)
        {
            _singBoxConfig.Dns = configGenerator.Generate();
            return this;
        }

        public ConfigBuilder ConfigureRouting(IRoutingConfigGenerator configGenerator)
        {
            _config.Routing = configGenerator.Generate();
            return this;
        }

        public ConfigBuilder ConfigureSingBoxRouting(ISingBoxRoutingConfigGenerator configGenerator)
        {
            // The sing-box model calls this section Route, not Routing.
            _singBoxConfig.Route = configGenerator.Generate();
            return this;
        }

        /// <summary>
        ///     Returns the built Xray config.
        /// </summary>
        /// <returns>Config</returns>
        public XrayConfig Build() => _config;

        /// <summary>
        ///     Builds the Xray config into a JSON string.
        /// </summary>
        /// <returns>Config as JSON</returns>
        public string BuildJson() => _config.SerializeJson();

        /// <summary>
        /// Serializes only the sing-box object; BuildJson covers the Xray one.
        /// </summary>
        public string BuildSingBoxJson() => _singBoxConfig.SerializeJson();
    }
}
