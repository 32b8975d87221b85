/*
 * Checks tunnel reachability; the timeout defaults to 10 seconds.
 */
namespace IxmeZa.Core.Toolbox.Connection
{
    public interface IConnectivityChecker
    {
        Task<bool> CheckTunnelConnectivityAsync(int timeoutSeconds = 10);
    }
}
