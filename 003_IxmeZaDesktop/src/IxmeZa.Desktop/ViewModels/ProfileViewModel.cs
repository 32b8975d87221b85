/*
 * Backs the profile page with the user's id, subscription and stored version check, read when the
 * page is created. Sign-out stops the connection first when one is up, then posts the logout
 * result. Copy puts the user's id on the clipboard and confirms it.
 */
using Avalonia.Controls;
using IxmeZa.Core.Constants;
using IxmeZa.Core.Models.Response;
using IxmeZa.Desktop.Services;
using ReactiveUI;

namespace IxmeZa.Desktop.ViewModels;

public class ProfileViewModel : ViewModelBase
{
    private readonly AppServices _services;
    private readonly Action _goToSettings;
    private bool _isSigningOut;

    public ProfileViewModel(AppServices services, Action goToSettings)
    {
        _services = services;
        _goToSettings = goToSettings;
        var userState = services.StateManager.UserState;
        // Values are read once here; ShowProfile builds a new page, and so a fresh read, each time
        // the profile is shown.
        AuthService = new AuthService
        {
            CurrentUser = new AuthInfo { ExternalId = userState.User?.ExternalId, Profile = userState.SubscriptionInfo },
            UpdateInfo = services.VersionInfo
        };
    }

    public AuthService AuthService { get; }

    public string AppVersion => _services.StateManager.AppState.GetVersionString("IxmeZa");

    public bool IsSigningOut
    {
        get => _isSigningOut;
        set => this.RaiseAndSetIfChanged(ref _isSigningOut, value);
    }

    public void GoToSettings() => _goToSettings();

    public async Task OnSignOutClicked()
    {
        IsSigningOut = true;
        try
        {
            // Disconnecting before logout means the proxy is stopped before the session ends.
            if (_services.StateManager.ServerState.IsConnected)
            {
                _services.ServerManager.DisconnectFromServer(_services.ProxySetting, _services.AppSettings.AppId);
            }
            var result = await _services.AuthManager.LogoutAsync(_services.AppSettings.AppId);
            // PostMessage translates the result message when it is a resource key and shows it
            // as-is otherwise.
            PostMessage(result.Message);
        }
        finally
        {
            IsSigningOut = false;
        }
    }

    public async Task OnCopyClicked(Window window)
    {
        // Without a clipboard, nothing is copied and no confirmation is posted.
        if (window.Clipboard is null)
        {
            return;
        }
        // The subscription's user id is preferred; when there is no profile or no id, the external
        // id is copied instead.
        await window.Clipboard.SetTextAsync(AuthService.CurrentUser.Profile?.UserId ?? AuthService.CurrentUser.ExternalId);
        PostMessage(MessageConstants.General.CopyTextSuccessMessage);
    }
}
