/*
 * Base class for services that call the backend over HTTP. SendAsync picks a base URL through
 * GetFasterUrlAsync, fills in shared form fields and headers, and sends the request; on any
 * failure it logs and rethrows. GetFasterUrlAsync keeps the saved primaryUrl while its /health
 * probe answers "ok". Otherwise it races every candidate URL's /health and saves the quickest
 * healthy one as the new primaryUrl in settings. Candidates come from a stored JSON list for the
 * environment or from the built-in list chosen in the constructor, and in production every request
 * carries a fixed Host header and a User-Agent with the app version.
 */
using IxmeZa.Core.Constants;
using IxmeZa.Core.Exceptions;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Models.Response;
using IxmeZa.Core.Options;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text.Json;

namespace IxmeZa.Core.Services
{
    public abstract class BaseService
    {
        /// <summary>
        /// Built-in base URLs for the current environment, fixed at construction; they are the
        /// fallback race candidates and the last-resort result of GetFasterUrlAsync.
        /// </summary>
        protected readonly List<string> BaseUrls;
        protected readonly IStateManager _stateManager;
        protected readonly IAppSettings _appSettings;

        protected BaseService(IStateManager stateManager, IAppSettings appSettings)
        {
            _stateManager = stateManager;
            _appSettings = appSettings;
            // Environment is read only once here, so a later environment change does not change
            // BaseUrls for this instance, while the other methods reread Environment on each call.
            BaseUrls = stateManager.AppState.Environment == CoreConstants.EnvironmentTypeEnum.Production ? CoreConstants.Urls.ProductionUrls : CoreConstants.Urls.StagingUrl;
        }

        /// <summary>
        /// Sends one request to endpoint on the chosen base URL and returns the raw response
        /// without checking its status, so callers decide what a non-success code means. A
        /// cancellationTokenSec of zero or less sets no token timeout, leaving only HttpClient's
        /// default 100-second Timeout.
        /// </summary>
        protected async Task<HttpResponseMessage> SendAsync(string endpoint, HttpMethod method, Dictionary<string, string>? data = null, Dictionary<string, string>? headers = null, string? language = null, int cancellationTokenSec = 0)
        {
            // Declared outside try so the catch blocks can log it; it keeps its initial value if
            // the failure happens before the URL is encrypted.
            var encryptedBaseUrl = string.Empty;
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                // This may run /health probes and persist a new primary URL before the real
                // request goes out.
                var baseUrl = await GetFasterUrlAsync();
                // Only this RSA-encrypted form of the base URL is ever written to the logs.
                encryptedBaseUrl = RsaHelper.Encrypt(baseUrl, _appSettings.RsaPublicKey);

                // URL 拼接
                string url = baseUrl + endpoint;

                var requestMessage = new HttpRequestMessage
                {
                    Method = method,
                    RequestUri = new Uri(url),
                };

                // Shared fields are added only when the caller passed form data, and only for keys
                // the caller left out, so caller values win; a request with no data gets no body
                // at all.
                if (data != null)
                {
                    if (!data.ContainsKey("version"))
                    {
                        data["version"] = _stateManager.AppState.Version;
                    }

                    if (!data.ContainsKey("sourceId"))
                    {
                        data["sourceId"] = _appSettings.SourceId.ToString();
                    }

                    if (!data.ContainsKey("appId"))
                    {
                        data["appId"] = _appSettings.AppId;
                    }

                    if (!data.ContainsKey("deviceId"))
                    {
                        data["deviceId"] = _stateManager.AppState.DeviceId;
                    }

                    if (!data.ContainsKey("os"))
                    {
                        // Any OS that is not Windows is reported as macOS.
                        data["os"] = OperatingSystem.IsWindows() ? "Windows" : "macOS";
                    }

                    if (!data.ContainsKey("osVersion"))
                    {
                        // Example: Major 10 and Build 22631 give "v:10 (22631)".
                        data["osVersion"] = $"v:{Environment.OSVersion.Version.Major} ({Environment.OSVersion.Version.Build})";
                    }

                    // 添加外部ID和令牌
                    if (!data.ContainsKey("token"))
                    {
                        // Both token and externalId come from the signed-in user; with no user the
                        // value is null.
                        data["token"] = _stateManager.UserState.User?.ExternalToken;
                    }

                    if (!data.ContainsKey("externalId"))
                    {
                        data["externalId"] = _stateManager.UserState.User?.ExternalId;
                    }

                    requestMessage.Content = new FormUrlEncodedContent(data);
                }

                // A new handler is made per request with proxies off; the HttpClient below owns it
                // and disposes it together with the client.
                var handler = new SocketsHttpHandler
                {
                    UseProxy = false
                };

                if (_stateManager.AppState.Environment == CoreConstants.EnvironmentTypeEnum.Production)
                {
                    // In production the Host header is set to a fixed name whatever base URL was
                    // picked; staging keeps the URL's own host.
                    requestMessage.Headers.Host = CoreConstants.Urls.Host;
                    requestMessage.Headers.UserAgent.Add(new ProductInfoHeaderValue(CoreConstants.Urls.UserAgent, _stateManager.AppState.Version));
                }
                else
                {
                    requestMessage.Headers.UserAgent.Add(new ProductInfoHeaderValue(CoreConstants.Urls.UserAgent, _stateManager.AppState.Version));
                }

                // Content-Language can only be set on a body, so language is dropped when data was
                // null.
                if (language != null && requestMessage.Content != null)
                {
                    requestMessage.Content.Headers.ContentLanguage.Add(language);
                }

                using (var client = new HttpClient(handler))
                {
                    if (headers != null)
                    {
                        foreach (var header in headers)
                        {
                            requestMessage.Headers.Add(header.Key, header.Value);
                        }
                    }

                    using var cts = new CancellationTokenSource(cancellationTokenSec > 0 ? TimeSpan.FromSeconds(cancellationTokenSec) : Timeout.InfiniteTimeSpan);
                    var cancellationToken = cts.Token;

                    HttpResponseMessage response;
                    // Only the server-profile endpoint is timed and logged.
                    if (endpoint == "/profile-2")
                    {
                        var sw = Stopwatch.StartNew();
                        response = await client.SendAsync(requestMessage, cancellationToken);
                        sw.Stop();
                        LogHelper.Information($"Refetch Nodes Execution Time: {sw.ElapsedMilliseconds} ms", "SendAsync");
                    }
                    else
                    {
                        response = await client.SendAsync(requestMessage, cancellationToken);
                    }

                    // SendAsync with the default completion option buffers the body, so callers
                    // can still read Content after this client is disposed.
                    return response;
                }
            }
            catch (ServiceException ex)
            {
                // The query string is cut from endpoint before logging; every catch below logs and
                // then rethrows the original exception.
                LogHelper.Error($"ServiceException Endpoint: {endpoint.Split('?')[0]}. EncryptedBaseUrl: {encryptedBaseUrl} Error: {ex.Message}", "SendAsync");
                throw; // 捕获服务异常 重新抛出
            }
            catch (HttpRequestException httpEx)
            {
                // 处理特定异常
                if (httpEx.InnerException is WebException webEx)
                {
                    LogHelper.Error($"Endpoint: {endpoint.Split('?')[0]}. EncryptedBaseUrl: {encryptedBaseUrl} WebException Status: {webEx.Status}", "SendAsync");
                    throw;
                }
                else if (httpEx.InnerException is SocketException socketEx)
                {
                    LogHelper.Error($"Endpoint: {endpoint.Split('?')[0]}. EncryptedBaseUrl: {encryptedBaseUrl} Socket Error Code: {socketEx.SocketErrorCode}", "SendAsync");
                    throw;
                }
                else
                {
                    LogHelper.Error($"Endpoint: {endpoint.Split('?')[0]}. EncryptedBaseUrl: {encryptedBaseUrl} HTTP Request Error: {httpEx.Message}", "SendAsync");
                    throw;
                }
            }
            catch (Exception ex)
            {
                // Timeouts from the token arrive here as TaskCanceledException, as do failures
                // from URL encryption or request building.
                LogHelper.Error($"Endpoint: {endpoint.Split('?')[0]}. EncryptedBaseUrl: {encryptedBaseUrl} Unhandled Exception: {ex.Message}", "SendAsync");
                throw;
            }
        }

        /// <summary>
        /// Returns the base URL to use: the saved primaryUrl if its health probe passes, or else
        /// the fastest healthy candidate, which is saved as the new primaryUrl. With fallback true
        /// it ignores the stored URL list, and if no candidate is healthy it returns BaseUrls[0]
        /// without saving.
        /// </summary>
        private async Task<string> GetFasterUrlAsync(bool fallback = false)
        {
            try
            {
                var urls = BaseUrls;

                var storedUrls = _stateManager.AppState.Environment == CoreConstants.EnvironmentTypeEnum.Production ? _stateManager.SettingState.ProductionBaseurls : _stateManager.SettingState.StagingBaseurls;
                if (!string.IsNullOrEmpty(storedUrls) && !fallback)
                {
                    // A stored JSON list for the environment replaces the built-in list unless
                    // this is the fallback pass; a JSON null keeps the built-in list.
                    urls = JsonSerializer.Deserialize<List<string>>(storedUrls) ?? urls;
                }

                var endpoint = "/health";
                // One handler is shared by the primary probe and all race clients. The clients are
                // created with disposeHandler false, so the handler lives until this method ends.
                using var handler = new SocketsHttpHandler
                {
                    UseProxy = false
                };

                // Fast path: a saved primary URL that passes /health is returned at once, with no
                // race and no settings write.
                if (!string.IsNullOrEmpty(_stateManager.SettingState.primaryUrl))
                {
                    try
                    {
                        var url = _stateManager.SettingState.primaryUrl;
                        var testMessage = new HttpRequestMessage(HttpMethod.Get, url + endpoint);
                        if (_stateManager.AppState.Environment == CoreConstants.EnvironmentTypeEnum.Production)
                        {
                            testMessage.Headers.Host = CoreConstants.Urls.Host;
                            testMessage.Headers.UserAgent.Add(new ProductInfoHeaderValue(CoreConstants.Urls.UserAgent, _stateManager.AppState.Version));
                        }

                        // The probe has a 5000 ms budget; a timeout raises
                        // OperationCanceledException and is logged like the other probe failures.
                        using var cts = new CancellationTokenSource(5000);
                        using var primaryClient = new HttpClient(handler, false);
                        using var response = await primaryClient.SendAsync(testMessage, cts.Token);
                        if (!response.IsSuccessStatusCode)
                        {
                            // Each probe failure is turned into an OperationCanceledException, so
                            // the one catch below logs it and control falls through to the race.
                            throw new OperationCanceledException($"Test Speed Received response:{response.StatusCode}");
                        }
                        else
                        {
                            var responseContent = await response.Content.ReadAsStringAsync();
                            if (string.IsNullOrWhiteSpace(responseContent))
                            {
                                throw new OperationCanceledException($"Blank Response and Test Speed Received response:{response.StatusCode}");
                            }
                            else
                            {
                                CommonResponse<bool?>? obj;

                                try
                                {
                                    obj = JsonSerializer.Deserialize<CommonResponse<bool?>>(responseContent);
                                }
                                catch (JsonException jsonEx)
                                {
                                    throw new OperationCanceledException($"Invalid JSON in response: {jsonEx.Message}", jsonEx);
                                }

                                // A URL counts as healthy when it gives a 2xx reply whose JSON
                                // Status equals "ok", ignoring case.
                                if (obj != null && (obj.Status?.Equals("ok", StringComparison.OrdinalIgnoreCase) ?? false))
                                {
                                    return url;
                                }
                                else
                                {
                                    throw new OperationCanceledException($"Response status not equal 'ok' and Test Speed Received response:{response.StatusCode}");
                                }
                            }
                        }
                    }
                    catch (OperationCanceledException ex)
                    {
                        LogHelper.Error(ex.Message, "GetFasterUrlAsync");
                    }
                    catch (ServiceException)
                    {
                    }
                    catch (Exception)
                    {
                    }
                }

                // All candidates are probed at once and the method waits for every probe; each
                // probe has its own 5-second limit.
                var testResults = await Task.WhenAll(urls.Select(async url =>
                {
                    try
                    {
                        using var cts = new CancellationTokenSource(5000);
                        var sw = new Stopwatch();
                        using (var client = new HttpClient(handler, false))
                        {
                            var testMessage = new HttpRequestMessage(HttpMethod.Get, url + endpoint);
                            if (_stateManager.AppState.Environment == CoreConstants.EnvironmentTypeEnum.Production)
                            {
                                testMessage.Headers.Host = CoreConstants.Urls.Host;
                                testMessage.Headers.UserAgent.Add(new ProductInfoHeaderValue(CoreConstants.Urls.UserAgent, _stateManager.AppState.Version));
                            }

                            sw.Start();
                            // The stopwatch measures only this SendAsync call.
                            using var response = await client.SendAsync(testMessage, cts.Token);
                            sw.Stop();

                            var result = false;
                            if (response.IsSuccessStatusCode)
                            {
                                var responseContent = await response.Content.ReadAsStringAsync();
                                if (!string.IsNullOrWhiteSpace(responseContent))
                                {
                                    try
                                    {
                                       var obj = JsonSerializer.Deserialize<CommonResponse<bool?>>(responseContent);

                                       if (obj != null && (obj.Status?.Equals("ok", StringComparison.OrdinalIgnoreCase) ?? false))
                                        {
                                            result = true;
                                        }
                                    }
                                    catch (JsonException ex)
                                    {
                                        Console.WriteLine("JSON deserialization failed: " + ex.Message);
                                    }
                                }
                            }

                            // Unhealthy replies keep their measured time but have Success false,
                            // so they never win.
                            return new { Name = url, Time = sw.ElapsedMilliseconds, Success = result };
                        }
                    }
                    catch
                    {
                        // Timeouts and network errors get Time long.MaxValue and Success false.
                        return new { Name = url, Time = long.MaxValue, Success = false };
                    }
                }));

                // Example: A is healthy in 120 ms, B answers in 80 ms but not "ok", and C times
                // out; only A passes Where, so A is chosen.
                var fastest = testResults.Where(r => r.Success).OrderBy(r => r.Time).FirstOrDefault()?.Name;

                // With no healthy candidate, the first pass retries once in fallback mode using
                // the built-in list only, and the fallback pass itself gives BaseUrls[0].
                if (string.IsNullOrEmpty(fastest))
                {
                    if (fallback)
                    {
                        return BaseUrls[0];
                    }

                    // The fallback pass probes primaryUrl again before racing, and its result then
                    // goes through the same save below.
                    fastest = await GetFasterUrlAsync(true);
                    if (string.IsNullOrEmpty(fastest))
                    {
                        return fastest;
                    }
                }

                // 基础URL替换
                if (_stateManager.SettingState.primaryUrl != null)
                    LogHelper.Information(message: $"Replace primary url from {RsaHelper.Encrypt(_stateManager.SettingState.primaryUrl, _appSettings.RsaPublicKey)} " +
                    $"to {RsaHelper.Encrypt(fastest, _appSettings.RsaPublicKey)}", "GetFasterUrlAsync");
                else
                {
                    // The old and new URLs are logged only in RSA-encrypted form.
                    LogHelper.Information(message: $"The primary url is {RsaHelper.Encrypt(fastest, _appSettings.RsaPublicKey)}", "GetFasterUrlAsync");
                }

                _stateManager.SettingState.primaryUrl = fastest;
                // The URL is persisted so that the next call probes it first on the fast path.
                await _stateManager.UpdateSettingsAsync(_stateManager.SettingState);
                return _stateManager.SettingState.primaryUrl;
            }
            catch (Exception ex)
            {
                // Any unexpected failure is logged with its stack trace, and the first built-in
                // URL is used.
                LogHelper.Error(ex.ToString(), nameof(GetFasterUrlAsync));
            }

            return BaseUrls.First();
        }
    }
}
