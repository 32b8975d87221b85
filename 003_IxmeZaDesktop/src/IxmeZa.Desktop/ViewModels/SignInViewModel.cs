/*
 * Holds the sign-in form and calls the auth manager with the trimmed e-mail, the password and the
 * app ids. A failure shows its translated message and a success clears it. The password is emptied
 * in both cases once a result returns, while IsSigningIn covers the call.
 */
using ReactiveUI;

namespace IxmeZa.Desktop.ViewModels;

public class SignInViewModel(AppServices services) : ViewModelBase
{
    private string _email = string.Empty;
    private string _password = string.Empty;
    private string _message = string.Empty;
    private bool _isSigningIn;

    public string Email
    {
        get => _email;
        set => this.RaiseAndSetIfChanged(ref _email, value);
    }

    public string Password
    {
        get => _password;
        set => this.RaiseAndSetIfChanged(ref _password, value);
    }

    public string Message
    {
        get => _message;
        set => this.RaiseAndSetIfChanged(ref _message, value);
    }

    public bool IsSigningIn
    {
        get => _isSigningIn;
        set => this.RaiseAndSetIfChanged(ref _isSigningIn, value);
    }

    public async Task SignInAsync()
    {
        IsSigningIn = true;
        try
        {
            // Only the e-mail is trimmed; the password is sent exactly as typed, spaces included.
            var result = await services.AuthManager.LoginAsync(Email.Trim(), Password, services.AppSettings.AppId, services.AppSettings.SourceId);
            Message = result.Success ? string.Empty : Translate(result.Message);
            // If LoginAsync throws, this line is skipped and the password and message keep their
            // values; only IsSigningIn is reset.
            Password = string.Empty;
        }
        finally
        {
            IsSigningIn = false;
        }
    }
}
