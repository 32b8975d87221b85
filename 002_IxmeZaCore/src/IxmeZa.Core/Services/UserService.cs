/*
 * Calls two authorized POST endpoints of the account API and wraps each answer in a BaseResult.
 * PostAsync sends the access token as the raw Authorization header. It logs a non-success HTTP
 * status but still tries to parse the body as a CommonResponse envelope. Failures never throw to
 * the caller: they come back as failure results carrying a message constant.
 */
using IxmeZa.Core.Constants;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Models.Response;
using IxmeZa.Core.Models.Results.Base;
using IxmeZa.Core.Options;
using System.Net.Sockets;
using System.Text.Json;

namespace IxmeZa.Core.Services
{
    public class UserService : BaseService, IUserService
    {
        public UserService(IStateManager stateManager, IAppSettings appSettings) : base(stateManager, appSettings)
        {
        }

        public async Task<BaseResult<bool>> GetUserInfo(string accessToken, int cancellationTokenSec)
        {
            // Sends empty request data; the answer's data is a bool.
            return await PostAsync<bool>("/get-user-info", accessToken, new Dictionary<string, string>(), cancellationTokenSec, nameof(GetUserInfo));
        }

        public async Task<BaseResult<SubscriptionInfo>> GetSubscriptionInfo(string accessToken, string appVersion, int cancellationTokenSec)
        {
            // The app version goes in the request data under "version".
            var data = new Dictionary<string, string> { { "version", appVersion } };
            return await PostAsync<SubscriptionInfo>("/get-subscription", accessToken, data, cancellationTokenSec, nameof(GetSubscriptionInfo));
        }

        private async Task<BaseResult<T>> PostAsync<T>(string endpoint, string accessToken, Dictionary<string, string> data, int cancellationTokenSec, string source)
        {
            try
            {
                var headers = new Dictionary<string, string> { { "Authorization", accessToken } };
                var response = await SendAsync(endpoint, HttpMethod.Post, data, headers, cancellationTokenSec: cancellationTokenSec);
                if (!response.IsSuccessStatusCode)
                {
                    LogHelper.Error(response.StatusCode.ToString(), source);
                }

                var obj = JsonSerializer.Deserialize<CommonResponse<T>>(await response.Content.ReadAsStringAsync());
                // A body that is the JSON literal null deserializes to null and ends in the
                // generic-error branch.
                if (obj == null)
                {
                    throw new InvalidOperationException("Failed to receive data from server");
                }

                LogHelper.Debug(obj.Status, source);
                return new BaseResult<T>(obj);
            }
            catch (HttpRequestException httpEx) when (httpEx.InnerException is SocketException)
            {
                // Socket-level failures (refused, unreachable) give the network-failure message;
                // any other exception, such as invalid JSON, gives the generic one.
                return BaseResult<T>.CreateFailureResult(MessageConstants.General.NetworkFailureMessage);
            }
            catch (Exception)
            {
                return BaseResult<T>.CreateFailureResult(MessageConstants.General.GenericErrorMessage);
            }
        }
    }
}
