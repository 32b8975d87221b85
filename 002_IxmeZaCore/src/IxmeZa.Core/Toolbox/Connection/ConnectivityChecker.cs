/*
 * Decides whether the network path works by fetching three public URLs at once. It reports success
 * if any one of them answers with a success status.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using IxmeZa.Core.Helpers;
using Serilog;

namespace IxmeZa.Core.Toolbox.Connection
{
    public class ConnectivityChecker : IConnectivityChecker
    {
        private static readonly string[] TestUrls = new[]
        {
            "https://www.google.com",
            "https://www.cloudflare.com",
            "https://httpbin.org/ip"
        };

        public async Task<bool> CheckTunnelConnectivityAsync(int timeoutSeconds = 10)
        {
            try
            {
                // UseProxy false bypasses any system proxy; the same timeout caps both connecting
                // and each whole request.
                var handler = new SocketsHttpHandler
                {
                    UseProxy = false,
                    ConnectTimeout = TimeSpan.FromSeconds(timeoutSeconds)
                };

                using var httpClient = new HttpClient(handler)
                {
                    Timeout = TimeSpan.FromSeconds(timeoutSeconds)
                };

                // Each probe turns its own exception into false, so one unreachable site cannot
                // fail the whole check.
                var testTasks = TestUrls.Select(async url =>
                {
                    try
                    {
                        var response = await httpClient.GetAsync(url);
                        return response.IsSuccessStatusCode;
                    }
                    catch (Exception ex)
                    {
                        Log.Debug($"Connectivity test failed for {url}: {ex.Message}");
                        return false;
                    }
                });

                var results = await Task.WhenAll(testTasks);
                var successCount = results.Count(r => r);
                // One passing probe is enough: 1 of 3 gives true, and 0 of 3 gives false.
                var isConnected = successCount > 0;

                Log.Debug($"Tunnel connectivity check: {successCount}/{TestUrls.Length} tests passed - {(isConnected ? "Connected" : "Failed")}");

                return isConnected;
            }
            catch (Exception ex)
            {
                // Any unexpected error outside the probes, such as during client setup, is logged
                // and reported as not connected.
                LogHelper.Error($"Tunnel connectivity check failed: {ex.Message}", nameof(CheckTunnelConnectivityAsync));
                return false;
            }
        }
    }
}
