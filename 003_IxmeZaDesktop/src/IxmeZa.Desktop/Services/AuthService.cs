using IxmeZa.Core.Models.Data;
using IxmeZa.Core.Models.Response;

namespace IxmeZa.Desktop.Services;

/// <summary>
///     The signed-in user's profile and the version check, as the profile page shows them.
/// </summary>
public sealed class AuthService
{
    public AuthInfo CurrentUser { get; init; }
    public AppVersionInfo? UpdateInfo { get; init; }
}
