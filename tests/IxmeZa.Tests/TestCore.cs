/*
 * Wires one instance of each manager and service over a single DataContext and StateManager, so
 * they all share state, and gives every service the same AppSettings. The constructor initialises
 * the app and then points the state at the API through ApiStandIn. SignedInAsync adds a login on
 * top for tests that need an authenticated core.
 */
using System.Security.Cryptography;
using IxmeZa.Core.Data;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Options;
using IxmeZa.Core.Services;
using IxmeZa.Core.Toolbox.Connection;

namespace IxmeZa.Tests;

/// <summary>
///     The Core's classes joined as the desktop joins them, with the settings row pointing at the API stand-in.
/// </summary>
internal sealed class TestCore
{
    public const string AppId = "0";
    public const string DemoEmail = "demo@ixmeza.test";
    public const string DemoPassword = "demo1234";
    /// <summary>
    /// A fresh key pair is made once per run and shared by every TestCore. Only the public half is
    /// exported; the private half is not kept.
    /// </summary>
    public static readonly string PublicKey = RSA.Create().ExportSubjectPublicKeyInfoPem();

    public TestCore()
    {
        // Construction order matters: StateManager comes first, and ServerManager must exist
        // before AuthManager, which takes it as an argument.
        var dataContext = new DataContext();
        var appSettings = AppSettings = new AppSettings { AppId = AppId, SourceId = 1, RsaPublicKey = PublicKey };
        StateManager = new StateManager(dataContext);
        AppManager = new AppManager(dataContext, StateManager, new ToolService(StateManager, appSettings));
        ProcessManager = new ProcessManager();
        ServerManager = new ServerManager(StateManager, new ServerService(StateManager, appSettings), ProcessManager, new LatencyChecker());
        AuthManager = new AuthManager(StateManager, new AuthService(StateManager, appSettings), ServerManager, new UserManager(StateManager, new UserService(StateManager, appSettings)));
        ProductManager = new ProductManager(new ProductService(StateManager, appSettings));

        AppManager.InitApp(AppId);
        // off the caller's thread, so that a UI test's dispatcher is not blocked on itself
        Task.Run(() => ApiStandIn.PointAtAsync(StateManager)).GetAwaiter().GetResult();
    }

    public AppSettings AppSettings { get; }
    public StateManager StateManager { get; }
    public AppManager AppManager { get; }
    public ProcessManager ProcessManager { get; }
    public ServerManager ServerManager { get; }
    public AuthManager AuthManager { get; }
    public ProductManager ProductManager { get; }

    /// <summary>
    /// The assertion makes a failed login fail the calling test at this point, rather than later
    /// with a less clear error.
    /// </summary>
    public static async Task<TestCore> SignedInAsync(string email = DemoEmail, string password = DemoPassword)
    {
        var core = new TestCore();
        Assert.True((await core.AuthManager.LoginAsync(email, password, AppId, 1)).Success);
        return core;
    }
}
