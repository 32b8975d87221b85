/*
 * System proxy control. Every method returns bool, and EnableProxy takes either a host and port or
 * a Uri.
 */
namespace IxmeZa.Core.Proxies
{
    public interface IProxySetting
    {
        bool EnableProxy(string host, int port);
        bool EnableProxy(Uri uri);
        bool DisableProxy();
        bool SetProxy(string host, int port);
        bool ResetProxy();
    }
}
