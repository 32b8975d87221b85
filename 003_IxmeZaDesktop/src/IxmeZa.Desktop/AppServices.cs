/*
 * Composition root of the desktop app. It builds one data context and one state manager, then the
 * managers that share them, each given its own service. Construction order matters because later
 * managers take earlier ones: ServerManager needs ProcessManager, and AuthManager needs
 * ServerManager and UserManager. App calls Start right after construction.
 */
using System.Globalization;
using IxmeZa.Core.Data;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Models.Data;
using IxmeZa.Core.Options;
using IxmeZa.Core.Proxies;
using IxmeZa.Core.Services;
using IxmeZa.Core.Toolbox.Connection;
using IxmeZa.Desktop.Assets.Localizations;
using IxmeZa.Desktop.States;

namespace IxmeZa.Desktop;

/// <summary>
///     The Core's classes as the desktop joins them, and the desktop's own state.
/// </summary>
public sealed class AppServices
{
    public AppServices(IAppSettings appSettings)
    {
        AppSettings = appSettings;
        // One DataContext is shared by StateManager and AppManager.
        var dataContext = new DataContext();
        StateManager = new StateManager(dataContext);
        AppManager = new AppManager(dataContext, StateManager, new ToolService(StateManager, appSettings));
        ProcessManager = new ProcessManager();
        // ProcessManager must exist before this line, since ServerManager receives it.
        ServerManager = new ServerManager(StateManager, new ServerService(StateManager, appSettings), ProcessManager, new LatencyChecker());
        UserManager = new UserManager(StateManager, new UserService(StateManager, appSettings));
        AuthManager = new AuthManager(StateManager, new Core.Services.AuthService(StateManager, appSettings), ServerManager, UserManager);
    }

    public IAppSettings AppSettings { get; }
    public IStateManager StateManager { get; }
    public IAppManager AppManager { get; }
    public IProcessManager ProcessManager { get; }
    public IServerManager ServerManager { get; }
    public IUserManager UserManager { get; }
    public IAuthManager AuthManager { get; }
    public IProxySetting ProxySetting { get; } = new WindowProxySetting(new RegistryEditor());
    public IWindowState WindowState { get; } = new States.WindowState();
    /// <summary>
    /// Null until some caller sets it.
    /// </summary>
    public AppVersionInfo? VersionInfo { get; set; }

    /// <summary>
    ///     Loads the settings and the stored user, starts the watcher and sets the language.
    /// </summary>
    public void Start()
    {
        // InitApp runs before InitUser, and the watcher is started after both.
        AppManager.InitApp(AppSettings.AppId);
        AuthManager.InitUser(AppSettings.AppId);
        ProcessManager.StartWatcherProcess();
        // The culture is chosen last, from SettingState.Language: en_US gives en-US, and any other
        // value gives zh-Hans.
        Resources.Culture = new CultureInfo(StateManager.SettingState.Language == LanguageEnum.en_US ? "en-US" : "zh-Hans");
    }
}
