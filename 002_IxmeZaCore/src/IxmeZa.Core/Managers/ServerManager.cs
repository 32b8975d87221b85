/*
 * Turns the subscription answer into the node list the UI shows, builds core configs as JSON, and
 * drives connect, disconnect, TUN mode and latency tests through IProcessManager. Shared state
 * lives in the state manager's ServerState (nodes, selected node and server, connection status)
 * and in the static AppState.IsTunEnabled. Every connect goes through StartCoreAsync: it picks a
 * server, marks the status Connecting, kills the previous connection core, starts the new one,
 * then polls the local HTTP inbound until it accepts. Latency tests start their own core from a
 * speed-test config, record it as DelayProcessId, and kill it in a finally block.
 */
using System.Collections.ObjectModel;
using System.Net.Sockets;
using System.Text.Json;
using IxmeZa.Core.Constants;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Exceptions;
using IxmeZa.Core.Generators.Config.Builder;
using IxmeZa.Core.Generators.Config.Dns;
using IxmeZa.Core.Generators.Config.Inbound;
using IxmeZa.Core.Generators.Config.Logging;
using IxmeZa.Core.Generators.Config.Outbound;
using IxmeZa.Core.Generators.Config.Routing;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.Models.Config;
using IxmeZa.Core.Models.Data;
using IxmeZa.Core.Models.Response;
using IxmeZa.Core.Proxies;
using IxmeZa.Core.Services;
using IxmeZa.Core.States;
using IxmeZa.Core.Toolbox.Connection;

namespace IxmeZa.Core.Managers
{
    public sealed class ServerManager : IServerManager
    {
        /// <summary>
        /// The name of the synthetic first node that holds every server; NodeNameConverter matches
        /// this exact string to show a translated label.
        /// </summary>
        public const string SmartConnectName = "SmartConnect";

        /// <summary>
        /// Both generated configs get HTTP and SOCKS inbounds; HttpPort is the one checked for
        /// readiness and handed to the system proxy.
        /// </summary>
        private static readonly List<InboundProtocolEnum> InboundProtocols = [InboundProtocolEnum.Http, InboundProtocolEnum.Socks];
        private static int HttpPort => CoreConstants.Ports.InboundPorts[InboundProtocolEnum.Http];

        private readonly IStateManager _stateManager;
        private readonly IServerService _serverService;
        private readonly IProcessManager _processManager;
        private readonly ILatencyChecker _latencyChecker;

        public ServerManager(IStateManager stateManager, IServerService serverService, IProcessManager processManager, ILatencyChecker latencyChecker)
        {
            _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
            _serverService = serverService ?? throw new ArgumentNullException(nameof(serverService));
            _processManager = processManager ?? throw new ArgumentNullException(nameof(processManager));
            _latencyChecker = latencyChecker ?? throw new ArgumentNullException(nameof(latencyChecker));
        }

        public event Action<string>? CountryExpansionRequested;

        public async Task<Root?> GetSubscribedServersAsync(string url, string token, bool frmIpUrl, string region)
        {
            const int maxTryCount = 10;
            var result = await _serverService.GetSubscribedServersAsync(url, token, region, maxTryCount, frmIpUrl);
            // A failed fetch or an empty body is logged with the service's message and gives null.
            if (!result.Success || string.IsNullOrEmpty(result.Data))
            {
                result.Message.Error(nameof(GetSubscribedServersAsync));
                return null;
            }

            try
            {
                var response = JsonSerializer.Deserialize<CommonResponse<Root>>(result.Data);
                // Data is returned only when the status equals "ok" ignoring case; any other
                // status, or a body that is not valid JSON, gives null.
                return string.Equals(response?.Status, "ok", StringComparison.OrdinalIgnoreCase) ? response.Data : null;
            }
            catch (JsonException e)
            {
                e.Message.Error(nameof(GetSubscribedServersAsync));
                return null;
            }
        }

        public async Task<List<Node>> GetNodesAsync(bool isAutoDetect = true)
        {
            var serverState = _stateManager.ServerState;
            var root = await GetSubscribedServersAsync(null, _stateManager.UserState.User?.AccessToken, false, _stateManager.SettingState.Region.ToString());
            // On failure the existing node list and selection stay untouched and an empty list is
            // returned.
            if (root is null)
            {
                return [];
            }

            var nodes = MapToNodes(root);
            // The selection survives a refresh by name: if "Japan" was selected and a node named
            // "Japan" still exists, that new node is selected; otherwise SmartConnectNode is
            // chosen when auto-detect is on, and null when it is off.
            var selectedName = serverState.CurrentSelectedNode?.Name;
            serverState.Nodes = new ObservableCollection<Node>(nodes);
            serverState.CurrentSelectedNode = nodes.FirstOrDefault(n => n.Name == selectedName)
                                              ?? (isAutoDetect ? serverState.SmartConnectNode : null);
            serverState.IsFirstLoad = false;
            return nodes;
        }

        /// <summary>
        ///     One node a country, with its servers, after the smart-connect node that holds them all.
        /// </summary>
        public List<Node> MapToNodes(Root rootUrls)
        {
            // Entries whose URL is not an absolute URI are dropped before any node is built; Info
            // keeps the raw entry for its country code and categories.
            var servers = rootUrls.Servers
                .Where(s => Uri.TryCreate(s.Url, UriKind.Absolute, out _))
                .Select(s => (Info: s, Server: new Server { Name = s.Name, Country = s.Country, IsVip = s.IsVip, Uri = new Uri(s.Url) }))
                .ToList();
            if (servers.Count == 0)
            {
                // With no valid server no node is made, not even a lone smart-connect node.
                return [];
            }

            // The smart-connect node always comes first and holds every valid server in its
            // original order.
            var nodes = new List<Node>
            {
                new() { Name = SmartConnectName, IsSmartConnect = true, Servers = servers.Select(s => s.Server).ToList() }
            };
            // Servers are grouped by country code, and the group's first server gives the name and
            // country. Tags are the distinct categories joined by ", ", so categories [a, b] and
            // [b] give "a, b". A node is VIP only if all its servers are.
            nodes.AddRange(servers.GroupBy(s => s.Info.CountryCode).Select(country => new Node
            {
                Name = country.First().Info.Country,
                Country = country.First().Info.Country,
                CountryCode = country.Key,
                Tags = string.Join(", ", country.SelectMany(s => s.Info.Categories).Distinct()),
                IsVip = country.All(s => s.Info.IsVip),
                Servers = country.Select(s => s.Server).ToList()
            }));
            return nodes;
        }

        /// <summary>
        ///     One node a server, for the servers of a country (or of a tag).
        /// </summary>
        public List<Node> CreateServerNodesForCountry(string country, bool isTag = false)
        {
            // The event fires before filtering, even when no node matches.
            CountryExpansionRequested?.Invoke(country);
            // With isTag the argument is looked up in each node's Tags split on ", ", the
            // separator MapToNodes joins with; otherwise it must equal Country. The smart-connect
            // node is skipped so no server appears twice. Each server becomes its own
            // single-server node that inherits country, code and tags but keeps its own VIP flag.
            return _stateManager.ServerState.Nodes
                .Where(n => !n.IsSmartConnect && (isTag ? n.Tags?.Split(", ").Contains(country) == true : n.Country == country))
                .SelectMany(n => n.Servers.Select(server => new Node
                {
                    Name = server.Name,
                    Country = n.Country,
                    CountryCode = n.CountryCode,
                    Tags = n.Tags,
                    IsVip = server.IsVip,
                    Servers = [server]
                }))
                .ToList();
        }

        public string GenerateConfigJson(Uri uri, RoutingEnum routing)
        {
            var builder = ConfigBuilder.Create()
                .ConfigureLog(new LoggingConfigGenerator())
                .ConfigureInbound(new InboundConfigGenerator(InboundProtocols))
                .ConfigureOutbound(new OutboundConfigGenerator(uri))
                .ConfigureDns(new DnsConfigGenerator(uri));
            // A routing section is added only for Rule; any other routing value leaves it out of
            // the config.
            if (routing == RoutingEnum.Rule)
            {
                builder.ConfigureRouting(new RuleBasedRoutingConfigGenerator());
            }
            return builder.BuildJson();
        }

        /// <summary>
        /// Writes config.json to the config folder, the file StartXrayProcess reads by default.
        /// </summary>
        public void GenerateConfig(Uri uri, RoutingEnum routing) =>
            File.WriteAllText(Path.Combine(CoreConstants.Folder.GetConfigPath(), "config.json"), GenerateConfigJson(uri, routing));

        /// <summary>
        /// The same shape for the TUN core; its rule routing also reads the state manager.
        /// </summary>
        public string GenerateSingBoxConfigJson(Uri uri, RoutingEnum routing)
        {
            var builder = ConfigBuilder.Create()
                .ConfigureSingBoxLog(new SingBoxLoggingConfigGenerator())
                .ConfigureSingBoxInbound(new SingBoxInboundConfigGenerator(InboundProtocols))
                .ConfigureSingBoxOutbound(new SingBoxOutboundConfigGenerator(uri))
                .ConfigureSingBoxDns(new SingBoxDnsConfigGenerator(uri));
            if (routing == RoutingEnum.Rule)
            {
                builder.ConfigureSingBoxRouting(new SingBoxRuleBasedRoutingConfigGenerator(_stateManager));
            }
            return builder.BuildSingBoxJson();
        }

        /// <summary>
        /// All three generators get the same server list; PingNodeAsync then waits on the first
        /// server's Routing.AssignedInboundPort.
        /// </summary>
        public string GenerateSpeedTestConfigJson(List<Server> servers) =>
            ConfigBuilder.Create()
                .ConfigureLog(new LoggingConfigGenerator())
                .ConfigureInbound(new SpeedTestInboundConfigGenerator([], servers))
                .ConfigureOutbound(new SpeedTestOutboundConfigGenerator(servers))
                .ConfigureRouting(new SpeedTestRoutingConfigGenerator(servers))
                .BuildJson();

        public void GenerateSpeedTestConfig(List<Server> servers) =>
            File.WriteAllText(Path.Combine(CoreConstants.Folder.GetConfigPath(), "speedtest.json"), GenerateSpeedTestConfigJson(servers));

        public async Task PingNodeAsync(Node node, string appId)
        {
            // A node without servers starts nothing and keeps its previous Delay.
            if (node.Servers.Count == 0)
            {
                return;
            }

            var processId = _processManager.StartXrayProcessWithJson(GenerateSpeedTestConfigJson(node.Servers));
            // Recorded so the test core can be found; KillProcess with isTestSpeed set clears it
            // again.
            _processManager.DelayProcessId = processId;
            try
            {
                // Only the first server's inbound is awaited; if the core did not start or that
                // port stays closed for about five seconds, Delay becomes -1.
                if (processId is null || !await WaitForPortAsync(node.Servers[0].Routing.AssignedInboundPort))
                {
                    node.Delay = -1;
                    return;
                }

                var toServer = new Server { Name = "delay-test", Uri = new Uri(CoreConstants.Urls.DelayTest) };
                // One ten-second budget is shared by all checks, which run in parallel.
                using var cancellationToken = new CancellationTokenSource(TimeSpan.FromSeconds(10));
                var latencies = await Task.WhenAll(node.Servers.Select(server => _latencyChecker.CheckRealDelayAsync(server, toServer, cancellationToken)));
                // Non-positive latencies count as failures, so [-1, 180, 95] gives 95 and all
                // failures give -1.
                node.Delay = latencies.Where(l => l.Latency > 0).Select(l => l.Latency).DefaultIfEmpty(-1).Min();
            }
            finally
            {
                // Runs on every path, including exceptions, so the test core never outlives the
                // test.
                if (processId.HasValue)
                {
                    _processManager.KillProcess(processId.Value, appId, true);
                }
            }
        }

        public async Task<Server> ConnectToServer(IProxySetting proxySetting, string appid)
        {
            var server = await StartCoreAsync(selected =>
            {
                GenerateConfig(selected.Uri, _stateManager.SettingState.Routing);
                return _processManager.StartXrayProcess();
            });

            // A proxy that cannot be set is only logged; the connection still counts as Connected,
            // reachable on the local port.
            if (!proxySetting.EnableProxy(CoreConstants.Urls.Loopback, HttpPort))
            {
                $"The system proxy could not be set; the local proxy stays up on {CoreConstants.Urls.Loopback}:{HttpPort}".Information(nameof(ConnectToServer));
            }

            _stateManager.ServerState.ConnectionStatus = ConnectionStatusEnum.Connected;
            return server;
        }

        public void DisconnectFromServer(IProxySetting proxySetting, string appid)
        {
            // The system proxy is switched off before the core is killed, so it is not left
            // pointing at a closed port.
            proxySetting.DisableProxy();
            if (_processManager.ConnectionProcessId.HasValue)
            {
                _processManager.KillProcess(_processManager.ConnectionProcessId.Value, appid);
            }
            AppState.IsTunEnabled = false;
            _stateManager.ServerState.ConnectionStatus = ConnectionStatusEnum.Disconnected;
        }

        public async Task EnableTunMode(string appid)
        {
            // The TUN config is piped over standard input and no file is written; IsTunEnabled is
            // set only after the port check passes, because StartCoreAsync throws on failure.
            await StartCoreAsync(selected =>
                _processManager.StartTunProcessWithJson(GenerateSingBoxConfigJson(selected.Uri, _stateManager.SettingState.Routing)));
            AppState.IsTunEnabled = true;
            _stateManager.ServerState.ConnectionStatus = ConnectionStatusEnum.Connected;
        }

        /// <summary>
        ///     Starts the core for the selected node's best server (its first when none was measured) and waits for its http inbound.
        /// </summary>
        private async Task<Server> StartCoreAsync(Func<Server, int?> startCore)
        {
            var serverState = _stateManager.ServerState;
            // An explicitly chosen server wins; otherwise the selected node's first server is
            // used.
            var server = serverState.CurrentSelectedServer ?? serverState.CurrentSelectedNode?.Servers.FirstOrDefault();
            if (server is null)
            {
                throw new ConnectException(MessageConstants.Connect.ConnectConnectionFailure);
            }

            serverState.ConnectionStatus = ConnectionStatusEnum.Connecting;
            // Kills the previous connection core by its stored id and clears it, so only one
            // connection core runs.
            _processManager.KillProxyProcess();
            _processManager.ConnectionProcessId = startCore(server);
            // Even in TUN mode readiness means the HTTP inbound accepts a connection; on failure
            // the half-started core is killed, the status goes back to Disconnected and
            // ConnectException is thrown.
            if (_processManager.ConnectionProcessId is null || !await WaitForPortAsync(HttpPort))
            {
                _processManager.KillProxyProcess();
                serverState.ConnectionStatus = ConnectionStatusEnum.Disconnected;
                throw new ConnectException(MessageConstants.Connect.ConnectConnectionFailure);
            }
            return server;
        }

        /// <summary>
        ///     Waits until the core listens on the loopback port, for at most five seconds.
        /// </summary>
        private static async Task<bool> WaitForPortAsync(int port)
        {
            // 50 attempts with a 100 ms pause after each refused connect, which is about five
            // seconds plus the time the connects take.
            for (var attempt = 0; attempt < 50; attempt++)
            {
                try
                {
                    using var client = new TcpClient();
                    await client.ConnectAsync(CoreConstants.Urls.Loopback, port);
                    return true;
                }
                catch (SocketException)
                {
                    await Task.Delay(100);
                }
            }
            return false;
        }
    }
}
