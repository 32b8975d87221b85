/*
 * Shared server and connection state. Nodes is an ObservableCollection, so adding or removing
 * nodes raises change notifications. CurrentSelectedServer, SmartConnectNode, IsConnected and
 * IsLoaded have getters only; the other flags are settable.
 */
using IxmeZa.Core.Enums;
using IxmeZa.Core.Models.Data;
using System.Collections.ObjectModel;

namespace IxmeZa.Core.States
{
    public interface IServerState
    {
        ObservableCollection<Node> Nodes { get; set; }
        Server? CurrentSelectedServer { get; }
        Node? CurrentSelectedNode { get; set; }
        Node? SmartConnectNode { get; }
        bool IsConnected { get; }
        bool IsLoaded { get; }
        bool IsFirstLoad { get; set; }
        bool IsRefreshing { get; set; }
        bool IsRetriggerConnect { get; set; }
        bool IsPreviousSmartConnect { get; set; }
        bool IsTunDetectedError { get; set; }
        bool IsTunCancelNeeded { get; set; }
        bool SuppressAutoLoadOnce { get; set; }
        long? ActualSystemTime { get; set; }
        ConnectionStatusEnum ConnectionStatus { get; set; }

        void Reset();
    }
}
