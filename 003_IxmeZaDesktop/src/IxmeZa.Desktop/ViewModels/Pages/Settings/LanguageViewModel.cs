/*
 * Lists every language with its translated name and keeps the choice in the shared setting state.
 * Picking a different item writes the setting and saves it without awaiting. It raises
 * OnLanguageChanged only when the pick differs from the language the app was initialized with.
 */
using IxmeZa.Core.Enums;
using IxmeZa.Core.Extensions;
using ReactiveUI;

namespace IxmeZa.Desktop.ViewModels.Pages.Settings;

public class LanguageViewModel : ViewModelBase
{
    private readonly AppServices _services;
    private LanguageItem _selectedLanguage;

    public LanguageViewModel(AppServices services)
    {
        _services = services;
        // One item per enum value, in declaration order.
        Languages = Enum.GetValues<LanguageEnum>()
            .Select(language => new LanguageItem(language, Translate(language.GetTranslationKey())))
            .ToList();
        // First throws if the stored language matches no enum value; any defined value is found
        // because every value is listed.
        _selectedLanguage = Languages.First(item => item.Language == services.StateManager.SettingState.Language);
    }

    /// <summary>
    ///     Raised when the chosen language differs from the one the app started with.
    /// </summary>
    public event EventHandler? OnLanguageChanged;

    public List<LanguageItem> Languages { get; }

    public LanguageItem SelectedLanguage
    {
        get => _selectedLanguage;
        set
        {
            // A null from the binding, or reselecting the current item, does nothing, so no save
            // or message is produced.
            if (value is null || value == _selectedLanguage)
            {
                return;
            }
            this.RaiseAndSetIfChanged(ref _selectedLanguage, value);
            var settingState = _services.StateManager.SettingState;
            settingState.Language = value.Language;
            // The save is fire-and-forget; its outcome arrives later as a posted message.
            _ = SaveSettingsAsync(_services);
            // Example: started in English, picking German raises the event; switching back to
            // English saves but does not raise it.
            if (value.Language != settingState.InitializedLanguage)
            {
                OnLanguageChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public record LanguageItem(LanguageEnum Language, string Name);
}
