/*
 * Immutable record of one measured latency from one server to another, set once through the
 * constructor.
 */
using IxmeZa.Core.Models.Data;

namespace IxmeZa.Core.Models.Toolbox.Latency
{
    public class ServerLatency(Server fromServer, Server toServer, long latency)
    {
        public Server FromServer { get; } = fromServer;
        public Server ToServer { get; } = toServer;
        public long Latency { get; } = latency;
    }
}
