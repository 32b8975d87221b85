/*
 * Drives the main window. It holds the current page, the sign-in and VIP-counter view models, and
 * texts derived from the shared user and server state. Sign-in status, the connection status text
 * and the connect button label follow that state through WhenAnyValue pipelines turned into
 * read-only properties. When the user state turns authenticated, the servers page is opened and a
 * node refresh starts. Messages posted by any view model through the static MessagePosted event
 * land in Message, as do connect failures.
 */
using System.Reactive.Linq;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Exceptions;
using IxmeZa.Core.Extensions;
using IxmeZa.Core.Models.Data;
using IxmeZa.Desktop.ViewModels.Pages;
using ReactiveUI;

namespace IxmeZa.Desktop.ViewModels;

public class MainWindowViewModel : ViewModelBase
{
    private readonly AppServices _services;
    private readonly ObservableAsPropertyHelper<bool> _isSignedIn;
    private readonly ObservableAsPropertyHelper<string> _connectionStatusText;
    private readonly ObservableAsPropertyHelper<string> _connectButtonText;
    private ViewModelBase _currentPage;
    private string _message = string.Empty;

    public MainWindowViewModel(AppServices services)
    {
        _services = services;
        SignIn = new SignInViewModel(services);
        VipDuration = new VipDurationCounterViewModel(services.StateManager);
        _currentPage = new ServerViewModel(services);
        // Subscribes to the static event for the lifetime of the process; each posted message
        // replaces the previous one.
        MessagePosted += message => Message = message;

        var userState = services.StateManager.UserState;
        var serverState = services.StateManager.ServerState;
        _isSignedIn = userState.WhenAnyValue(state => state.IsAuthenticated).ToProperty(this, vm => vm.IsSignedIn);
        // Each status maps to its translation key, which is then looked up in the current culture.
        _connectionStatusText = serverState.WhenAnyValue(state => state.ConnectionStatus)
            .Select(status => Translate(status.GetTranslationKey()))
            .ToProperty(this, vm => vm.ConnectionStatusText);
        // Only Disconnected offers to connect; any other status, Connecting included, shows the
        // disconnect label.
        _connectButtonText = serverState.WhenAnyValue(state => state.ConnectionStatus)
            .Select(status => Translate(status == ConnectionStatusEnum.Disconnected ? "Connect_Text" : "Disconnect_Text"))
            .ToProperty(this, vm => vm.ConnectButtonText);

        // once signed in, the servers page with fresh nodes and their delays
        userState.WhenAnyValue(state => state.IsAuthenticated).Where(signedIn => signedIn).Subscribe(signedIn =>
        {
            // WhenAnyValue emits the current value at once, so a user restored as signed in
            // reaches this during construction too. The initial servers page is then replaced by a
            // new one.
            ShowServers();
            // The cast holds because ShowServers has just set a ServerViewModel. The refresh runs
            // without being awaited, and its IsRefreshing flag keeps the node list disabled
            // meanwhile.
            _ = ((ServerViewModel)CurrentPage).RefreshNodesAsync();
        });
    }

    public SignInViewModel SignIn { get; }
    public VipDurationCounterViewModel VipDuration { get; }
    public bool IsSignedIn => _isSignedIn.Value;
    public string ConnectionStatusText => _connectionStatusText.Value;
    public string ConnectButtonText => _connectButtonText.Value;

    public ViewModelBase CurrentPage
    {
        get => _currentPage;
        // The outgoing ServerViewModel disposes its state subscriptions before the new page is
        // assigned.
        private set
        {
            (_currentPage as ServerViewModel)?.CleanUp();
            this.RaiseAndSetIfChanged(ref _currentPage, value);
        }
    }

    public string Message
    {
        get => _message;
        set => this.RaiseAndSetIfChanged(ref _message, value);
    }

    public void ShowServers() => CurrentPage = new ServerViewModel(_services);

    /// <summary>
    /// The profile page receives ShowSettings as a callback, so it can switch pages without holding
    /// this view model.
    /// </summary>
    public void ShowProfile() => CurrentPage = new ProfileViewModel(_services, ShowSettings);

    public void ShowSettings() => CurrentPage = new SettingsViewModel(_services);

    public async Task ToggleConnectionAsync()
    {
        var appId = _services.AppSettings.AppId;
        // Any status other than Disconnected, Connecting included, makes the button disconnect.
        if (_services.StateManager.ServerState.ConnectionStatus != ConnectionStatusEnum.Disconnected)
        {
            _services.ServerManager.DisconnectFromServer(_services.ProxySetting, appId);
            return;
        }

        try
        {
            await _services.ServerManager.ConnectToServer(_services.ProxySetting, appId);
        }
        catch (ConnectException e)
        {
            // Only ConnectException is caught here, and its message is treated as a resource key.
            // Other exceptions propagate to the caller.
            Message = Translate(e.Message);
        }
    }

    /// <summary>
    ///     The version check, and for a user restored at the start the subscription; a newer version comes back to be offered.
    /// </summary>
    public async Task<AppVersionInfo> LoadAsync()
    {
        // The result is stored on the shared services so that a profile page built later can show
        // it.
        _services.VersionInfo = await _services.AppManager.CheckForVersionUpdate(_services.AppSettings.AppId);
        if (_services.StateManager.UserState.IsAuthenticated)
        {
            await _services.UserManager.UpdateSubscriptionAsync();
        }
        return _services.VersionInfo;
    }
}
