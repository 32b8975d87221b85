/*
 * Backs the servers page. It exposes the selected node straight from the shared server state,
 * along with whether the node list may be used. The list is disabled while nodes refresh or a
 * connection is being made. Both state subscriptions are held in one CompositeDisposable, which
 * CleanUp disposes when the main window replaces the page.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using IxmeZa.Core.Constants;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Models.Data;
using ReactiveUI;

namespace IxmeZa.Desktop.ViewModels;

public class ServerViewModel : ViewModelBase
{
    private readonly AppServices _services;
    private readonly CompositeDisposable _subscriptions = new();
    private readonly ObservableAsPropertyHelper<bool> _isNodeListEnabled;

    public ServerViewModel(AppServices services)
    {
        _services = services;
        // Example: refreshing false with status Connected gives true; status Connecting gives
        // false whatever the refresh flag says.
        _isNodeListEnabled = this.WhenAnyValue(vm => vm.StateManager.ServerState.IsRefreshing, vm => vm.StateManager.ServerState.ConnectionStatus,
                (isRefreshing, status) => !isRefreshing && status != ConnectionStatusEnum.Connecting)
            .ToProperty(this, vm => vm.IsNodeListEnabled)
            .DisposeWith(_subscriptions);
        // The selection can change elsewhere in the state, so the SelectedNode change is raised
        // here to keep the bound list in step.
        this.WhenAnyValue(vm => vm.StateManager.ServerState.CurrentSelectedNode)
            .Subscribe(_ => this.RaisePropertyChanged(nameof(SelectedNode)))
            .DisposeWith(_subscriptions);
    }

    public IStateManager StateManager => _services.StateManager;

    public bool IsNodeListEnabled => _isNodeListEnabled.Value;

    public Node? SelectedNode
    {
        get => StateManager.ServerState.CurrentSelectedNode;
        // No field of its own: reads and writes go straight to the shared server state.
        set => StateManager.ServerState.CurrentSelectedNode = value;
    }

    public async Task RefreshNodesAsync()
    {
        var serverState = StateManager.ServerState;
        serverState.IsRefreshing = true;
        try
        {
            var nodes = await _services.ServerManager.GetNodesAsync();
            foreach (var node in nodes)
            {
                // Nodes are pinged one after another, each awaited, so the refresh lasts as long
                // as all pings together.
                await _services.ServerManager.PingNodeAsync(node, _services.AppSettings.AppId);
            }
            // An empty node list is reported as a network failure.
            PostMessage(nodes.Count > 0 ? MessageConstants.Nodes.RefreshNodesSuccess : MessageConstants.General.NetworkFailureMessage);
        }
        finally
        {
            // Reset in finally, so the node list is re-enabled even if fetching or pinging throws.
            serverState.IsRefreshing = false;
        }
    }

    /// <summary>
    /// After disposal, IsNodeListEnabled and SelectedNode stop following the state.
    /// </summary>
    public void CleanUp() => _subscriptions.Dispose();
}
