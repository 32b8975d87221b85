/*
 * Measures server latency two ways. One is an ICMP ping to the target host. The other is a real
 * delay test that sends HTTP requests through a local proxy port assigned to the source server.
 * The real delay result is both returned and stored on the source server's ServerLatency, which
 * ServerState reads when picking the fastest server. In both paths, -1 means no measurement.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using IxmeZa.Core.Constants;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.Models.Data;
using IxmeZa.Core.Models.Toolbox.Latency;
using Serilog;

namespace IxmeZa.Core.Toolbox.Connection
{
    public class LatencyChecker : ILatencyChecker
    {
        public async Task<ServerLatency> CheckLatencyAsync(Server fromServer, Server toServer)
        {
            var ping = new Ping();
            // Pings the target's host with a three-second timeout; any non-success status becomes
            // -1, while exceptions from the ping itself are not caught here.
            var pingReply = await ping.SendPingAsync(toServer.Uri.IdnHost, TimeSpan.FromSeconds(3));
            var latency = pingReply.Status == IPStatus.Success ? pingReply.RoundtripTime : -1;

            return new ServerLatency(fromServer, toServer, latency);
        }
        public async Task<ServerLatency> CheckRealDelayAsync(Server fromServer, Server toServer, CancellationTokenSource cancellationToken)
        {
            try
            {
                // Routes requests through the loopback proxy on the source server's assigned
                // outbound port, so the measured time covers the path through that server.
                var handler = new SocketsHttpHandler()
                {
                    Proxy = new WebProxy(CoreConstants.Urls.Loopback, fromServer.Routing.AssignedOutboundPort),
                    UseProxy = true,
                };

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                List<long> delays = new List<long>();
                using (var httpClient = new HttpClient(handler))
                {
                    // Makes two attempts. A caught I/O error or refused connection skips that
                    // sample after a 200 ms pause, and any other exception ends the test through
                    // the outer catch.
                    for (int count = 1; count <= 2; count++)
                    {
                        try
                        {
                            var stopwatch = new Stopwatch();
                            if (OperatingSystem.IsMacOS())
                            {
                                await Task.Delay(500); // https://github.com/MatsuriDayo/sing-box/issues/801
                            }
                            // Only the request itself is timed, after any macOS pause, so the
                            // pause never counts toward the delay.
                            stopwatch.Start();
                            await httpClient.GetAsync(toServer.Uri, cancellationToken.Token);
                            stopwatch.Stop();
                            delays.Add(stopwatch.ElapsedMilliseconds);
                        }
                        catch (HttpRequestException ex) when (ex.InnerException is IOException)
                        {
                            LogHelper.Error("Check Real Delay failed due to an I/O error.", nameof(CheckRealDelayAsync));
                            await Task.Delay(200);
                        }
                        catch (HttpRequestException ex) when (ex.InnerException is SocketException socketException &&
                                                   socketException.SocketErrorCode == SocketError.ConnectionRefused)
                        {
                            LogHelper.Error("Check Real Delay failed: No connection could be made because the target machine actively refused it.", nameof(CheckRealDelayAsync));
                            await Task.Delay(200);
                        }
                    }

                    // Takes the fastest positive sample: samples of 120 and 95 give 95, and no
                    // samples give -1.
                    var latency = delays.Where(delay => delay > 0)
                                        .OrderBy(delay => delay)
                                        .FirstOrDefault(-1);

                    fromServer.ServerLatency = new ServerLatency(fromServer, toServer, latency);
                    Log.Debug($"Sending round trip check from server: {fromServer.Host} [{fromServer.Country}] to server: {toServer.Host} - result: {fromServer.ServerLatency.Latency}ms");
                }
            }
            catch (Exception ex)
            {
                // Cancellation through the token source surfaces as TaskCanceledException and is
                // logged as a timeout; in every failure case the source server is marked -1.
                if (ex is TaskCanceledException)
                {
                    Log.Debug($"Sending round trip check from server: {fromServer.Name} [{fromServer.Country}] result: timeout");
                }
                else
                {
                    LogHelper.Error($"Sending round trip check from server: {fromServer.Name} [{fromServer.Country}] result: {ex.Message}", nameof(CheckRealDelayAsync));
                }

                fromServer.ServerLatency = new ServerLatency(fromServer, toServer, -1);
            }

            return fromServer.ServerLatency;
        }

        public async Task<List<ServerLatency>> CheckLatenciesAsync(IEnumerable<Server> fromServers, Server toServer)
        {
            // All pings run concurrently, and Task.WhenAll keeps the results in the order of
            // fromServers.
            var tasks = fromServers.Select(fromServer => CheckLatencyAsync(fromServer, toServer)).ToList();
            var latencies = await Task.WhenAll(tasks);
            return latencies.ToList();
        }
    }
}
