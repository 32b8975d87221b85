/*
 * Fetches a purchase URL from the backend's /get-purchase-url endpoint through
 * BaseService.SendAsync and wraps the server reply in a BaseResult, turning socket errors and any
 * other exception into failure results with fixed messages instead of throwing.
 */
using IxmeZa.Core.Constants;
using IxmeZa.Core.Exceptions;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Models.Response;
using IxmeZa.Core.Models.Results.Base;
using IxmeZa.Core.Options;
using System.Net.Sockets;
using System.Text.Json;

namespace IxmeZa.Core.Services
{
    public class ProductService : BaseService, IProductService
    {
        public ProductService(IStateManager stateManager, IAppSettings appSettings) : base(stateManager, appSettings)
        {
        }

        /// <summary>
        /// The passed token is sent as the form's token field, so SendAsync does not fill in the
        /// stored user token; language goes both into lang and into the Content-Language header.
        /// </summary>
        public async Task<BaseResult<string>> GetProductUrlAsync(string appId, string? externalToken, string language, int cancellationTokenSec)
        {
            try
            {
                var data = new Dictionary<string, string>
                {
                    { "appId", appId },
                    { "token", externalToken },
                    { "lang", language },
                };

                var response = await SendAsync("/get-purchase-url", HttpMethod.Post, data, cancellationTokenSec: cancellationTokenSec, language: language);
                // A non-success status is only logged; the body is still parsed, and a body that
                // is not JSON ends in the generic failure result.
                if (!response.IsSuccessStatusCode)
                {
                    LogHelper.Error(response.StatusCode.ToString(), "GetProductUrlAsync");
                }

                var json = await response.Content.ReadAsStringAsync();
                var obj = JsonSerializer.Deserialize<CommonResponse<string>>(json);

                if (obj == null)
                {
                    throw new InvalidOperationException("Failed to receive data from server");
                }

                Serilog.Log.Debug(obj.Status);

                // Any non-null parsed response is handed to BaseResult as it is.
                return new BaseResult<string>(obj);
            }
            catch (HttpRequestException httpEx) when (httpEx.InnerException is SocketException)
            {
                // This matches only socket errors wrapped in HttpRequestException; other HTTP
                // errors and timeouts get the generic message.
                return BaseResult<string>.CreateFailureResult(MessageConstants.General.NetworkFailureMessage);
            }
            catch (Exception)
            {
                return BaseResult<string>.CreateFailureResult(MessageConstants.General.GenericErrorMessage);
            }
        }
    }
}
