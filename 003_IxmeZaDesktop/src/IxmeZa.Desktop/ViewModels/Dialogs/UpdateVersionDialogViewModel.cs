/*
 * Backs the update dialog. It shows the offered version and, on request, streams the new installer
 * from its URL into the Downloads folder under the user profile. IsDownloading stays true for the
 * whole attempt. Message ends with either the saved file path or a translated network-failure
 * text.
 */
using IxmeZa.Core.Constants;
using IxmeZa.Core.Helpers;
using ReactiveUI;

namespace IxmeZa.Desktop.ViewModels.Dialogs;

public class UpdateVersionDialogViewModel(string version, string downloadUrl, bool forceUpdate) : ViewModelBase
{
    private bool _isDownloading;
    private string _message = string.Empty;

    public string Version { get; } = version;
    public string DownloadUrl { get; } = downloadUrl;
    public bool ForceUpdate { get; } = forceUpdate;
    /// <summary>
    /// The translated text's {0} placeholder receives the version string.
    /// </summary>
    public string VersionMessage => string.Format(Translate("DialogUpdateVersionMessage_Text"), Version);

    public bool IsDownloading
    {
        get => _isDownloading;
        set => this.RaiseAndSetIfChanged(ref _isDownloading, value);
    }

    public string Message
    {
        get => _message;
        set => this.RaiseAndSetIfChanged(ref _message, value);
    }

    /// <summary>
    ///     Downloads the new version into the user's Downloads folder.
    /// </summary>
    public async Task OnDownloadUpdateAsync()
    {
        IsDownloading = true;
        try
        {
            // CreateDirectory returns the existing folder when it is already there, so Downloads
            // is only created when missing.
            var folder = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads")).FullName;
            // The file name is the last segment of the URL path, with the query left out. For
            // example, a URL whose path ends in /files/app-2.0.msi gives app-2.0.msi. File.Create
            // overwrites a file of that name.
            var file = Path.Combine(folder, Path.GetFileName(new Uri(DownloadUrl).LocalPath));
            using var client = new HttpClient();
            // Both streams are closed at the end of this block before Message is set, so the file
            // is complete when its path is shown.
            await using (var download = await client.GetStreamAsync(DownloadUrl))
            await using (var stream = File.Create(file))
            {
                await download.CopyToAsync(stream);
            }
            Message = string.Format(Translate("DialogUpdateDownloaded_Text"), file);
        }
        catch (Exception e)
        {
            // Any failure, whether a malformed URL, an HTTP error or a disk error, goes to the
            // Error helper with the method name and is shown as a network failure.
            e.Message.Error(nameof(OnDownloadUpdateAsync));
            Message = Translate(MessageConstants.General.NetworkFailureMessage);
        }
        finally
        {
            IsDownloading = false;
        }
    }
}
