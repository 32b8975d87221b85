/*
 * Estimates download speed by reading a whole HTTP response and dividing its size by the time
 * taken. The parameterless overload uses the configured speed-test URL.
 */
using Serilog;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using IxmeZa.Core.Constants;
using static System.Math;

namespace IxmeZa.Core.Toolbox.Connection
{
    public class SpeedTestChecker : ISpeedTestChecker
    {
        public async Task<decimal> CheckSpeedAsync(Uri uri)
        {
            using var httpClient = new HttpClient();
            using var downloadStream = await httpClient.GetStreamAsync(uri);

            const int bufferSize = 1024;
            byte[] buffer = new byte[bufferSize];
            var receivedBytes = 0;
            Serilog.Log.Debug("Speedtest started");
            // Timing starts after GetStreamAsync returns, so connection setup and response headers
            // are excluded.
            Stopwatch sw = new();
            sw.Start();

            // Reads in 1 KB chunks until the stream reports zero bytes, counting only the total.
            while (true)
            {
                var bytesRead = await downloadStream.ReadAsync(buffer, 0, buffer.Length);
                if (bytesRead == 0)
                {
                    await Task.Yield();
                    break;
                }

                receivedBytes += bytesRead;
            }

            sw.Stop();
            Serilog.Log.Debug("Speedtest ended");
            var elapsedTime = (decimal)sw.ElapsedMilliseconds / 1000;
            // Computes bytes / 1024 / 1000 / seconds * 8, rounded to two places. For example,
            // 12,800,000 bytes in 2000 ms gives 12500, then 12.5, then 6.25, then 50.00.
            return Round(((decimal)receivedBytes / 1024) / 1000 / elapsedTime * 8.00M, 2);
        }
        public async Task<decimal> CheckSpeedAsync()
        {
            var uri = new Uri(CoreConstants.Urls.CloudflareSpeedTest);
            return await CheckSpeedAsync(uri);
        }
    }
}
