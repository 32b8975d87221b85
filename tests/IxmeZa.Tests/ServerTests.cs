/*
 * Runs the server manager and its helper checkers against a signed-in or freshly built core: a
 * connect that cannot start the proxy core, tun mode from start to disconnect, the Xray and
 * speed-test config JSON, a refused server list, a refused delay check and a timed download. The
 * static ProxySetting is shared by the connect and disconnect calls. Some tests change the working
 * directory or the static AppState, which is only safe because test parallelization is disabled
 * for the assembly.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Exceptions;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.Models.Data;
using IxmeZa.Core.Proxies;
using IxmeZa.Core.Services;
using IxmeZa.Core.Toolbox.Connection;

namespace IxmeZa.Tests;

public class ServerTests
{
    /// <summary>
    /// One proxy setting, built over a RegistryEditor, serves every test that connects or
    /// disconnects.
    /// </summary>
    private static readonly WindowProxySetting ProxySetting = new(new RegistryEditor());

    [Fact]
    public async Task A_core_that_does_not_start_raises_a_connect_exception()
    {
        var core = await TestCore.SignedInAsync();
        var workingDirectory = Directory.GetCurrentDirectory();
        // An empty temporary working directory means the proxy core that normally lies beside the
        // tests is not found, so the connect cannot start it.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        try
        {
            var exception = await Assert.ThrowsAsync<ConnectException>(() => core.ServerManager.ConnectToServer(ProxySetting, TestCore.AppId));
            Assert.Equal("MessageConnectConnectionFailure_Text", exception.Message);
            Assert.Equal(ConnectionStatusEnum.Disconnected, core.StateManager.ServerState.ConnectionStatus);
        }
        finally
        {
            // Restored in finally, because later tests depend on the directory that TestHome.Init
            // set.
            Directory.SetCurrentDirectory(workingDirectory);
        }
    }

    [Fact]
    public async Task Tun_mode_runs_the_sing_box_config_until_disconnected()
    {
        var core = await TestCore.SignedInAsync();

        await core.ServerManager.EnableTunMode(TestCore.AppId);
        // The non-null assertion makes the test fail here if tun mode recorded no connection
        // process.
        var processId = core.ProcessManager.ConnectionProcessId!.Value;

        // IsTunEnabled is static global state, so it is checked both after enabling and after
        // disconnecting.
        Assert.True(Core.States.AppState.IsTunEnabled);
        Assert.Equal(ConnectionStatusEnum.Connected, core.StateManager.ServerState.ConnectionStatus);
        Assert.Contains("tun-service", Process.GetProcessById(processId).ProcessName);

        core.ServerManager.DisconnectFromServer(ProxySetting, TestCore.AppId);
        // The disconnect call is synchronous, so the process must already be gone when it returns.
        Assert.False(core.ProcessManager.IsProcessRunning(processId));
        Assert.False(Core.States.AppState.IsTunEnabled);
    }

    [Fact]
    public void Xray_config_routes_by_rules_only_for_rule_routing()
    {
        var core = new TestCore();
        var uri = new Uri("trojan://pass@127.0.0.1:443?peer=example.org");

        var rule = JsonNode.Parse(core.ServerManager.GenerateConfigJson(uri, RoutingEnum.Rule))!;
        var global = JsonNode.Parse(core.ServerManager.GenerateConfigJson(uri, RoutingEnum.Global))!;

        // The null-conditional lookups let rules without an ip list pass over; at least one rule
        // must start its ip list with geoip:cn.
        Assert.Contains(rule["routing"]!["rules"]!.AsArray(), r => r!["ip"]?[0]?.ToString() == "geoip:cn");
        // Global routing leaves out the routing section entirely rather than emitting an empty
        // one.
        Assert.Null(global["routing"]);
        // There must be exactly two inbounds, in this order.
        Assert.Equal([11801, 11803], global["inbounds"]!.AsArray().Select(i => (int)i!["port"]!));
        // Only the first three DNS servers are fixed; any further entries are not checked.
        Assert.Equal(["1.1.1.1", "8.8.8.8", "8.8.4.4"], global["dns"]!["servers"]!.AsArray().Take(3).Select(s => (string)s!));
    }

    [Fact]
    public async Task A_server_list_that_the_server_refuses_is_a_failure()
    {
        var core = new TestCore();

        // An unknown session is reported through the result's Success flag; a thrown exception
        // would fail this test.
        var result = await new ServerService(core.StateManager, core.AppSettings).GetSubscribedServersAsync(null, "no-such-session", "All", 10);

        Assert.False(result.Success);
    }

    [Fact]
    public async Task A_delay_check_through_a_proxy_that_refuses_reports_minus_one()
    {
        // Port 0 lets the OS pick a free port. Stopping the listener afterwards leaves that port
        // closed, so connections to it are refused.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var server = new Server { Name = "s1", Uri = new Uri("trojan://pass@127.0.0.1:443") };
        server.Routing.AssignedOutboundPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // The token bounds the check to ten seconds, so a hanging connection cannot stall the test
        // run.
        using var cancellation = new CancellationTokenSource(TimeSpan.FromSeconds(10));

        var latency = await new LatencyChecker().CheckRealDelayAsync(server, new Server { Name = "delay-test", Uri = new Uri($"{ApiStandIn.Url}/health") }, cancellation);

        // A refused proxy yields a latency of -1 rather than an exception.
        Assert.Equal(-1, latency.Latency);
    }

    [Fact]
    public async Task Speed_test_of_a_url_reports_megabits_a_second()
    {
        // This is 64 × 1024 × 1024 = 67,108,864 bytes.
        const int bytes = 64 * 1024 * 1024;
        // The stopwatch starts before the call, so the elapsed time it reads can only be longer
        // than the download itself, which turns the check into a lower bound.
        var stopwatch = Stopwatch.StartNew();

        // The bound works out to 67,108,864 / 1024 / 1000 × 8 = 524.288 divided by the elapsed
        // seconds. After 2 s, the reported speed must be at least 262.144.
        var speed = await new SpeedTestChecker().CheckSpeedAsync(new Uri($"{ApiStandIn.Url}/files/speedtest.bin?bytes={bytes}"));

        // the download took no longer than the whole call
        Assert.True(speed >= bytes / 1024m / 1000 * 8 / (decimal)stopwatch.Elapsed.TotalSeconds, $"{speed} Mbps");
    }

    [Fact]
    public void Speed_test_config_gives_each_server_its_own_port_and_tag()
    {
        var core = new TestCore();
        var servers = Enumerable.Range(1, 3).Select(i => new Server { Name = $"s{i}", Uri = new Uri($"trojan://pass@127.0.0.{i}:443") }).ToList();

        // Generating the config also writes the assigned ports onto the Server objects themselves,
        // which the next assertion reads.
        var config = JsonNode.Parse(core.ServerManager.GenerateSpeedTestConfigJson(servers))!;

        // Ports are handed out from 11830 upward, one per server, in list order.
        Assert.Equal([11830, 11831, 11832], servers.Select(s => s.Routing.AssignedInboundPort));
        Assert.Equal([11830, 11831, 11832], config["inbounds"]!.AsArray().Select(i => (int)i!["port"]!));
        var rules = config["routing"]!["rules"]!.AsArray();
        // There is one routing rule per server, in list order, and each tag embeds that server's
        // port.
        Assert.Equal(["http11830", "http11831", "http11832"], rules.Select(r => (string)r!["inboundTag"]![0]!));
        Assert.Equal(["proxy11830", "proxy11831", "proxy11832"], rules.Select(r => (string)r!["outboundTag"]!));
        Assert.Equal("127.0.0.2", (string)config["outbounds"]!.AsArray().Single(o => (string)o!["tag"]! == "proxy11831")!["settings"]!["servers"]![0]!["address"]!);
    }
}
