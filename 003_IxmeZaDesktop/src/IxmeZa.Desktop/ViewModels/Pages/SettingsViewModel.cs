/*
 * Groups the routing and language sections of the settings page, both built from the same shared
 * services.
 */
using IxmeZa.Desktop.ViewModels.Pages.Settings;

namespace IxmeZa.Desktop.ViewModels.Pages;

public class SettingsViewModel(AppServices services) : ViewModelBase
{
    public RoutingViewModel Routing { get; } = new(services);
    public LanguageViewModel Language { get; } = new(services);
}
