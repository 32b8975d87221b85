/*
 * Builds sing-box routing from local binary rule sets and an ordered list of rules that use them.
 * The rule sets are .srs files in the folder from GetZalvaviaBinaryPath. DNS traffic goes to
 * dns_out, ads to block, and the google set to the first speed-test proxy tag. The private and cn
 * sets, the named processes and the app's own base-url IPs go to direct. The app state's
 * environment decides which base-url setting is read.
 */
using System.Text.RegularExpressions;
using IxmeZa.Core.Constants;
using IxmeZa.Core.Generators.Config.Abstractions;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Models.Config.Routing;

namespace IxmeZa.Core.Generators.Config.Routing
{
    public class SingBoxRuleBasedRoutingConfigGenerator(IStateManager stateManager) : ISingBoxRoutingConfigGenerator
    {
        private readonly IStateManager _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));

        public SingBoxRoutingConfig Generate()
        {
            // The folder path is resolved once and combined with each .srs file name below.
            var zalvaviaPath = CoreConstants.Folder.GetZalvaviaBinaryPath();
            // Production reads ProductionBaseurls. Any other environment value falls back to
            // StagingBaseurls.
            var baseIps = _stateManager.AppState.Environment == CoreConstants.EnvironmentTypeEnum.Production
                ? _stateManager.SettingState.ProductionBaseurls
                : _stateManager.SettingState.StagingBaseurls;

            var ips = Regex.Matches(baseIps, @"https?:\/\/([\d\.]+):\d+")
                .Cast<Match>()
                .Select(m => m.Groups[1].Value)
                .Distinct()
                .OrderBy(ip => ip)
                .ToList();

            // Uses the same tag format and starting port as SpeedTestOutboundConfigGenerator, so
            // this is the tag that generator gives the first server in its list.
            var routingPort = CoreConstants.Ports.SpeedTestStartingPort;
            var tag = $"proxy{routingPort}";
            var singBoxRoutingConfig = new SingBoxRoutingConfig
            {
                Auto_detect_interface = true,

                RuleSets =
                [
                    new ()
                    {
                        // Each tag here is what the rules below reference in Rule_set. Renaming
                        // one side without the other leaves a rule pointing at a set that does not
                        // exist.
                        Tag = "geosite-category-ads-all",
                        Type = "local",
                        Format = "binary",
                        Path = Path.Combine(
                            zalvaviaPath, "geosite-category-ads-all.srs"
                        ),
                    },
                    new ()
                    {
                        Tag = "geosite-cn",
                        Type = "local",
                        Format = "binary",
                        Path = Path.Combine(
                            zalvaviaPath, "geosite-cn.srs"
                        ),
                    },
                    new ()
                    {
                        Tag = "geoip-cn",
                        Type = "local",
                        Format = "binary",
                        Path = Path.Combine(
                            zalvaviaPath, "geoip-cn.srs"
                        ),
                    },
                    new ()
                    {
                        Tag = "geoip-private",
                        Type = "local",
                        Format = "binary",
                        Path = Path.Combine(
                            zalvaviaPath, "geoip-private.srs"
                        ),
                    },
                    new ()
                    {
                        Tag = "geosite-private",
                        Type = "local",
                        Format = "binary",
                        Path = Path.Combine(
                            zalvaviaPath, "geosite-private.srs"
                        ),
                    },
                    new ()
                    {
                        Tag = "geosite-google",
                        Type = "local",
                        Format = "binary",
                        Path = Path.Combine(
                            zalvaviaPath, "geosite-google.srs"
                        ),
                    },
                 ]
            };

            // Rules are assigned after the object is built. The DNS rules lead, matching by
            // protocol or by port 53, and send to "dns_out". Ad blocking follows, then the google
            // proxy rule, then the private and cn direct rules, the process-name rule and finally
            // the base-url IPs.
            singBoxRoutingConfig.Rules =
            [
                    new() {
                        OutBound = "dns_out",
                        Protocols = ["dns"],
                    },

                    new() {
                        OutBound = "dns_out",
                        Port = [53],
                    },

                    new()
                    {
                        OutBound = CoreConstants.Tags.Outbound.Block,
                        Rule_set = ["geosite-category-ads-all"],
                    },

                    new() 
                    {
                        OutBound = tag,
                        Rule_set = ["geosite-google"]
                    },

                    new() 
                    {
                        OutBound = CoreConstants.Tags.Outbound.Direct,
                        Rule_set = ["geoip-private"],
                    },

                    new ()
                    {
                        OutBound = CoreConstants.Tags.Outbound.Direct,
                        Rule_set = ["geosite-private"],
                    },

                    new()
                    {
                        OutBound = CoreConstants.Tags.Outbound.Direct,
                        Rule_set = ["geosite-cn"],
                    },

                    new()
                    {
                        OutBound = CoreConstants.Tags.Outbound.Direct,
                        Rule_set = ["geoip-cn"],
                    },

                    new() 
                    {
                        OutBound = CoreConstants.Tags.Outbound.Direct,
                        Process_Name = ["xray", CoreConstants.ExternalApp.ProxyConnectorExe]
                    },

                    new()
                    {
                        OutBound = CoreConstants.Tags.Outbound.Direct,
                        Ip_cidr = ips
                    }
             ];

            return singBoxRoutingConfig;
        }
    }
}
