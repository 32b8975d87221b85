/*
 * Server workflow: fetch subscriptions, map them to nodes, build configs, connect, ping and enable
 * tun mode. Config builders come in pairs, a Json method returning text and a void method with the
 * same arguments.
 */
using IxmeZa.Core.Constants;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Models.Config;
using IxmeZa.Core.Models.Data;
using IxmeZa.Core.Proxies;

namespace IxmeZa.Core.Managers
{
    public interface IServerManager
    {
        event Action<string>? CountryExpansionRequested;
        /// <summary>
        /// Unlike IServerService.GetSubscribedServersAsync, frmIpUrl has no default here, and the
        /// result is a nullable Root.
        /// </summary>
        Task<Root?> GetSubscribedServersAsync(string url, string token, bool frmIpUrl, string region);
        string GenerateConfigJson(Uri uri, RoutingEnum routing);
        void GenerateConfig(Uri uri, RoutingEnum routing);
        string GenerateSingBoxConfigJson(Uri uri, RoutingEnum routing);
        string GenerateSpeedTestConfigJson(List<Server> servers);
        void GenerateSpeedTestConfig(List<Server> servers);
        Task<Server> ConnectToServer(IProxySetting proxySetting, string appid);
        void DisconnectFromServer(IProxySetting proxySetting, string appid);
        Task<List<Node>> GetNodesAsync(bool isAutoDetect = true);
        Task PingNodeAsync(Node node, string appId);
        Task EnableTunMode(string appid);
        List<Node> CreateServerNodesForCountry(string country, bool isTag = false);
        List<Node> MapToNodes(Root rootUrls);
    }
}
