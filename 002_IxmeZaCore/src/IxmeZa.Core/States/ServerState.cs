/*
 * Tracks the server list and connection state for bound views: the loaded nodes, the selected
 * node, connection status and several flags for refresh, reconnect and tunnel handling. Each
 * property setter raises PropertyChanged on every assignment, even when the value is unchanged.
 * CurrentSelectedServer is computed on each read from the latencies stored on the selected node's
 * servers, so it reflects measurements written onto those servers elsewhere. Reset returns the
 * list, selection, status and first-load flag to their starting values.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Models.Data;
using Serilog;
using System.Runtime.CompilerServices;

namespace IxmeZa.Core.States;

public sealed class ServerState:INotifyPropertyChanged, IServerState
{
    private ObservableCollection<Node> _nodes = new();
    private Node? _currentSelectedNode = null;
    /// <summary>
    /// Plain auto-property, so changes raise no notification; Reset sets it back to true.
    /// </summary>
    public bool IsFirstLoad { get; set; } = true;
    private bool _isRefreshing;
    private bool _isRetriggerConnect = true;
    private bool _isPreviousSmartConnect = true;
    private bool _isTunDetectedError = false;
    private bool _isTunCancelNeeded = false;
    private bool _suppressAutoLoadOnce = false;
    private long? _actualsystemtime = 0;

    public ObservableCollection<Node> Nodes
    {
        get => _nodes;
        set
        {
            _nodes = value;
            OnPropertyChanged();
        }
    }
    public Server? CurrentSelectedServer
    {
        get
        {
            // Keeps only servers with a measured positive latency and sorts them ascending. With
            // latencies -1, 80 and 45, the 45 ms server wins; a null node or no measured server
            // yields null.
            var bestServer = CurrentSelectedNode?.Servers
                .Where(server => server.ServerLatency != null && server.ServerLatency.Latency > 0)
                .OrderBy(server => server.ServerLatency?.Latency)
                .ToList();

            if (bestServer == null || bestServer.Count == 0)
            {
                return null;
            }
            return bestServer.FirstOrDefault();
        }
    }
    public Node? CurrentSelectedNode
    {
        get => _currentSelectedNode;
        set
        {
            _currentSelectedNode = value;
            OnPropertyChanged();
        }
    }
    public Node? SmartConnectNode
    {
        get
        {
            // First node flagged for smart connect, or null when none is flagged or the list is
            // empty.
            return Nodes.FirstOrDefault(n => n.IsSmartConnect);
        }

    }      
    /// <summary>
    /// Derived from ConnectionStatus and raises no notification of its own, so listeners must watch
    /// ConnectionStatus.
    /// </summary>
    public bool IsConnected => ConnectionStatus == ConnectionStatusEnum.Connected;
    public bool IsLoaded => Nodes.Count > 0;
    public bool IsRefreshing
    {
        get => _isRefreshing;
        set
        {
            _isRefreshing = value;
            OnPropertyChanged();
        }
    }
    public bool IsRetriggerConnect
    {
        get => _isRetriggerConnect;
        set
        {
            _isRetriggerConnect = value;
            OnPropertyChanged();
        }
    }
    public bool IsPreviousSmartConnect
    {
        get => _isPreviousSmartConnect;
        set
        {
            _isPreviousSmartConnect = value;
            OnPropertyChanged();
        }
    }
    public bool IsTunDetectedError
    {
        get => _isTunDetectedError;
        set
        {
            _isTunDetectedError = value;
            OnPropertyChanged();
        }
    }
    public bool IsTunCancelNeeded
    {
        get => _isTunCancelNeeded;
        set
        {
            _isTunCancelNeeded = value;
            OnPropertyChanged();
        }
    }

    public bool SuppressAutoLoadOnce
    {
        get => _suppressAutoLoadOnce;
        set
        {

            _suppressAutoLoadOnce = value;
            OnPropertyChanged();
        }
    }

    public long? ActualSystemTime
    {
        get => _actualsystemtime;
        set
        {
            _actualsystemtime = value;
            OnPropertyChanged();
        }
    }

    public ConnectionStatusEnum ConnectionStatus
    {
        get => _connectionStatus;
        set
        {
            _connectionStatus = value;
            OnPropertyChanged();
        }
    }
    public void Reset()
    {
        // Replaces the collection instead of clearing it, so holders of the old instance keep
        // their items and only Nodes subscribers see the change.
        Nodes = [];
        CurrentSelectedNode = null;
        ConnectionStatus = ConnectionStatusEnum.Disconnected;
        IsFirstLoad = true;
    }

    private ConnectionStatusEnum _connectionStatus;

    public event PropertyChangedEventHandler? PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        if (Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
}
