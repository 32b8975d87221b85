/*
 * Downloads the server profile for a region from /profile-2 and returns the response body unparsed
 * as a success result; each failure, including a non-success status code, becomes a failure result
 * whose message carries the error.
 */
using IxmeZa.Core.Constants;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Exceptions;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Models.Response;
using IxmeZa.Core.Models.Results.Base;
using IxmeZa.Core.Options;
using IxmeZa.Core.States;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;

namespace IxmeZa.Core.Services
{
    public class ServerService : BaseService, IServerService
    {
        public ServerService(IStateManager stateManager, IAppSettings appSettings) : base(stateManager, appSettings)
        {
        }

        /// <summary>
        /// cancellationToken is a timeout in seconds passed on to SendAsync; zero or less means no
        /// token timeout.
        /// </summary>
        public async Task<BaseResult<string>> GetSubscribedServersAsync(string subscriptionUrl, string token, string region, int cancellationToken, bool frmIpUrl = false)
        {
            string encryptedBaseUrl = string.Empty;

            try
            {
                // is_udp is "true" only when TUN mode is on, and an empty value otherwise.
                var includeUdp = AppState.IsTunEnabled ? "true" : "";
                // The token is sent as the raw Authorization header value, with no scheme prefix.
                var requestHeaders = new Dictionary<string, string>
                {
                    { "Authorization", token },
                };

                var data = new Dictionary<string, string>
                {
                    { "get_country_code", "true" },
                    { "get_categories", "true" },
                    { "connection", region },
                    { "is_udp", includeUdp },
                };

                // Only zh_Hans and en_US are mapped, and any other language falls back to zh-CN;
                // SendAsync sends the result as Content-Language.
                string languageTag = _stateManager.SettingState.Language switch
                {
                    LanguageEnum.zh_Hans => "zh-CN",
                    LanguageEnum.en_US => "en-US",
                    _ => "zh-CN",
                };

                // This is the one endpoint whose request time SendAsync measures and logs.
                var response = await SendAsync("/profile-2", HttpMethod.Post, data, requestHeaders, languageTag, cancellationToken);
                if (!response.IsSuccessStatusCode)
                {
                    // This is thrown only to reach the general catch below, which turns the status
                    // code into a failure message.
                    throw new InvalidOperationException($"Received response:{response.StatusCode}");
                }

                return BaseResult<string>.CreateSuccessResult(await response.Content.ReadAsStringAsync());
            }
            catch (HttpRequestException httpEx) when (httpEx.InnerException is SocketException socketEx)
            {
                // Socket errors report their SocketErrorCode, for example ConnectionRefused or
                // TimedOut.
                return BaseResult<string>.CreateFailureResult($"EncryptedBaseUrl: {encryptedBaseUrl} Error: {socketEx.SocketErrorCode}");
            }
            catch (Exception ex)
            {
                return BaseResult<string>.CreateFailureResult($"EncryptedBaseUrl: {encryptedBaseUrl} HTTP Request Error: " + ex.Message);
            }
        }
    }
}
