/*
 * Offers each routing mode with a translated name and stores the chosen one in the setting state,
 * saving it in the background. A separate command re-downloads the routing files through
 * AppManager. It posts a success or failure message, with IsRefreshing set for its duration.
 */
using IxmeZa.Core.Constants;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Extensions;
using IxmeZa.Core.Models;
using ReactiveUI;

namespace IxmeZa.Desktop.ViewModels.Pages.Settings;

public class RoutingViewModel : ViewModelBase
{
    private readonly AppServices _services;
    private RoutingRule _selectedRoutingRule;
    private bool _isRefreshing;

    public RoutingViewModel(AppServices services)
    {
        _services = services;
        RoutingRules = Enum.GetValues<RoutingEnum>()
            .Select(routing => new RoutingRule { Routing = routing, Name = Translate(routing.GetTranslationKey()) })
            .ToList();
        // First throws if the stored routing matches no enum value.
        _selectedRoutingRule = RoutingRules.First(rule => rule.Routing == services.StateManager.SettingState.Routing);
    }

    public List<RoutingRule> RoutingRules { get; }

    public RoutingRule SelectedRoutingRule
    {
        get => _selectedRoutingRule;
        set
        {
            // Null or the current item is ignored, so no redundant save or message occurs.
            if (value is null || value == _selectedRoutingRule)
            {
                return;
            }
            this.RaiseAndSetIfChanged(ref _selectedRoutingRule, value);
            _services.StateManager.SettingState.Routing = value.Routing;
            _ = SaveSettingsAsync(_services);
        }
    }

    public bool IsRefreshing
    {
        get => _isRefreshing;
        set => this.RaiseAndSetIfChanged(ref _isRefreshing, value);
    }

    public async Task OnRefreshRoutingRules()
    {
        // IsRefreshing is reset in finally, so the control is re-enabled even when the refresh
        // throws. In that case the exception reaches the caller and no message is posted.
        IsRefreshing = true;
        try
        {
            var refreshed = await _services.AppManager.RefreshRoutingFilesAsync();
            // The boolean result alone chooses between the success and failure message keys.
            PostMessage(refreshed ? MessageConstants.Settings.RoutingRulesRefreshSuccess : MessageConstants.Settings.RoutingRulesRefreshFailure);
        }
        finally
        {
            IsRefreshing = false;
        }
    }
}
