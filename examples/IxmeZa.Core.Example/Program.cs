/*
 * Runs Core calls one after another against an API whose base URL is the first argument, printing
 * each result to the console. It wires the Core managers and services by hand, then points the
 * settings at the given URL and saves them. From there it registers a device account, verifies
 * e-mails, signs in, checks the session and fetches a purchase URL. Next it pings nodes, builds
 * country and tag node lists, starts and stops TUN mode, runs speed and connectivity checks, and
 * logs out. Later steps read the state left by earlier ones, so the order matters.
 */
using System.Security.Cryptography;
using System.Text.Json;
using IxmeZa.Core.Data;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Options;
using IxmeZa.Core.Proxies;
using IxmeZa.Core.Services;
using IxmeZa.Core.Toolbox.Connection;

namespace IxmeZa.Core.Example;

/// <summary>
///     The Core calls that the desktop does not make, one after the other, against the API stand-in
///     whose URL is the first argument. Run it where bin/Zalvavia holds the proxy core.
/// </summary>
public static class Program
{
    public static async Task Main(string[] args)
    {
        // Without arguments, a local address is used.
        var apiUrl = args.FirstOrDefault() ?? "http://127.0.0.1:5080";
        // A new RSA key pair is made on every run, and only its public half is kept, as PEM.
        var appSettings = new AppSettings { AppId = "0", SourceId = 1, RsaPublicKey = RSA.Create().ExportSubjectPublicKeyInfoPem() };

        // the Core's classes, joined as the desktop joins them
        var dataContext = new DataContext();
        // Every manager and service below shares this one StateManager, so state set by one call
        // is what the next call reads.
        var stateManager = new StateManager(dataContext);
        var appManager = new AppManager(dataContext, stateManager, new ToolService(stateManager, appSettings));
        var processManager = new ProcessManager();
        var serverManager = new ServerManager(stateManager, new ServerService(stateManager, appSettings), processManager, new LatencyChecker());
        var authManager = new AuthManager(stateManager, new AuthService(stateManager, appSettings), serverManager, new UserManager(stateManager, new UserService(stateManager, appSettings)));
        var productManager = new ProductManager(new ProductService(stateManager, appSettings));

        // InitApp runs before the URL fields are overwritten; UpdateSettingsAsync then persists
        // the changed setting state.
        appManager.InitApp(appSettings.AppId);
        stateManager.SettingState.primaryUrl = apiUrl;
        // The base URL list is stored as a JSON array string, here holding only the given URL.
        stateManager.SettingState.ProductionBaseurls = JsonSerializer.Serialize(new[] { apiUrl });
        await stateManager.UpdateSettingsAsync(stateManager.SettingState);

        // Registers with an empty second argument, then prints the result and the external id now
        // held in the user state.
        var register = await authManager.RegisterAsync("example-pass", "", appSettings.AppId);
        Console.WriteLine($"register a device account: {register.Success} {register.Message} (id {stateManager.UserState.User.ExternalId})");

        // The malformed address comes first to show the rejection result before the accepted one.
        var malformed = await authManager.VerifyEmailAsync("not-an-address", appSettings.AppId);
        Console.WriteLine($"verify a malformed e-mail: {malformed.Success} {malformed.Message}");
        var verify = await authManager.VerifyEmailAsync("device@ixmeza.test", appSettings.AppId);
        Console.WriteLine($"verify an e-mail: {verify.Success} {verify.Message}");

        // The VIP remainder is read with ?. because a user without VIP may have no duration.
        var login = await authManager.LoginAsync("demo@ixmeza.test", "demo1234", appSettings.AppId, appSettings.SourceId);
        Console.WriteLine($"sign in: {login.Success} {login.Message}, VIP left {stateManager.UserState.RemainingVipDuration?.Remaining}");

        var session = await authManager.CheckSessionAsync(appSettings.AppId);
        Console.WriteLine($"check the session: {session.Data}");

        // The purchase URL request uses the token of the signed-in user and the saved language.
        var purchase = await productManager.GetProductUrlAsync(appSettings.AppId, stateManager.UserState.User.ExternalToken, stateManager.SettingState.Language);
        Console.WriteLine($"purchase URL: {purchase.Success} {purchase.Data}");

        // Each node is pinged before its line is printed, so the printed delay is the one the ping
        // left.
        foreach (var node in await serverManager.GetNodesAsync())
        {
            await serverManager.PingNodeAsync(node, appSettings.AppId);
            Console.WriteLine($"node {node.Name} ({node.Servers.Count} servers): delay {node.Delay} ms");
        }

        // The same call builds nodes either for a country name or for a tag, chosen by the
        // boolean.
        foreach (var (name, isTag) in new[] { ("Japan", false), ("Streaming", true) })
        {
            var serverNodes = serverManager.CreateServerNodesForCountry(name, isTag);
            Console.WriteLine($"the nodes of {(isTag ? "tag" : "country")} {name}: {string.Join(", ", serverNodes.Select(n => n.Name))}");
        }

        // The proxy setting is only needed for the disconnect call; EnableTunMode takes just the
        // app id.
        var proxySetting = new WindowProxySetting(new RegistryEditor());
        await serverManager.EnableTunMode(appSettings.AppId);
        // The core process id comes from the ProcessManager passed to the ServerManager above.
        Console.WriteLine($"TUN mode: {stateManager.ServerState.ConnectionStatus}, core process {processManager.ConnectionProcessId}");
        serverManager.DisconnectFromServer(proxySetting, appSettings.AppId);
        Console.WriteLine($"TUN mode stopped: {stateManager.ServerState.ConnectionStatus}");

        // The speed test downloads a file served under the API's own base URL.
        var speed = await new SpeedTestChecker().CheckSpeedAsync(new Uri($"{apiUrl}/files/speedtest.bin"));
        Console.WriteLine($"speed test: {speed} (Mbps as the Core reckons it)");

        var connected = await new ConnectivityChecker().CheckTunnelConnectivityAsync(5);
        Console.WriteLine($"connectivity check: {connected}");

        // Logout comes last, after the tunnel has been stopped.
        var logout = await authManager.LogoutAsync(appSettings.AppId);
        Console.WriteLine($"logout: {logout.Success} {logout.Message}");
    }
}
