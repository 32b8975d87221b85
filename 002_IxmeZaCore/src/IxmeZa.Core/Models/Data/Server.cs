using IxmeZa.Core.Models.Toolbox.Latency;

namespace IxmeZa.Core.Models.Data
{
    public class Server
    {
        public string Name { get; set; }
        public string Country { get; set; }
        public bool IsVip { get; set; }
        public Uri Uri { get; set; }
        public string Host => Uri?.IdnHost;
        public ServerRouting Routing { get; set; } = new();
        public ServerLatency? ServerLatency { get; set; }
    }

    /// <summary>
    ///     The ports and tags a server is given in a speed test config.
    /// </summary>
    public class ServerRouting
    {
        public List<string> InboundTags { get; set; } = [];
        public int AssignedInboundPort { get; set; }
        public int AssignedOutboundPort { get; set; }
        public string OutboundTag { get; set; }
    }
}
