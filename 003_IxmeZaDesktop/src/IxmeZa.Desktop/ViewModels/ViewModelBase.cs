using IxmeZa.Core.Constants;
using IxmeZa.Desktop.Assets.Localizations;
using ReactiveUI;

namespace IxmeZa.Desktop.ViewModels;

public abstract class ViewModelBase : ReactiveObject
{
    /// <summary>
    ///     Raised with each result message, already translated, for the main window to show.
    /// </summary>
    public static event Action<string>? MessagePosted;

    /// <summary>
    ///     The text of a resource key (a result message, a translation key), or the text itself when it is no key.
    /// </summary>
    public static string Translate(string key) =>
        string.IsNullOrEmpty(key) ? string.Empty : Resources.ResourceManager.GetString(key, Resources.Culture) ?? key;

    protected static void PostMessage(string key) => MessagePosted?.Invoke(Translate(key));

    /// <summary>
    ///     Writes the setting state to gui.db and posts the saved / not-saved message.
    /// </summary>
    protected static async Task SaveSettingsAsync(AppServices services)
    {
        var saved = await services.StateManager.UpdateSettingsAsync(services.StateManager.SettingState);
        PostMessage(saved ? MessageConstants.Settings.SettingsIsSavedSuccess : MessageConstants.Settings.SettingsIsSavedFailure);
    }
}
