/*
 * CheckRealDelayAsync takes a CancellationTokenSource rather than a token. CheckLatenciesAsync
 * measures many source servers against one target and returns a list.
 */
using IxmeZa.Core.Models.Data;
using IxmeZa.Core.Models.Toolbox.Latency;

namespace IxmeZa.Core.Toolbox.Connection
{
    public interface ILatencyChecker
    {
        Task<ServerLatency> CheckLatencyAsync(Server fromServer, Server toServer);
        Task<ServerLatency> CheckRealDelayAsync(Server fromServer, Server toServer, CancellationTokenSource cancellationToken);
        Task<List<ServerLatency>> CheckLatenciesAsync(IEnumerable<Server> fromServers, Server toServer);
    }
}
