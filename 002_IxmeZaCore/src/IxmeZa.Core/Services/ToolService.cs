/*
 * Asks the backend's /check-version endpoint for the latest app version for this OS and returns it
 * as a BaseResult; a non-success status, an empty reply and network errors all end in a failure
 * result instead of an exception.
 */
using IxmeZa.Core.Constants;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Exceptions;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Models.Response;
using IxmeZa.Core.Models.Results.Base;
using IxmeZa.Core.Options;
using System.Net.Security;
using System.Net.Sockets;
using System.Text.Json;

namespace IxmeZa.Core.Services
{
    public class ToolService : BaseService, IToolService
    {
        public ToolService(IStateManager stateManager, IAppSettings appSettings) : base(stateManager, appSettings)
        {
        }

        public async Task<BaseResult<UpdateVersionInfo>> GetLatestAppVersionAsync(string appId, string language, int cancellationTokenSec)
        {
            try
            {
                // processor is sent only on macOS, as the lowercased OS architecture (Arm64 gives
                // "arm64"); on other systems its value is null.
                var data = new Dictionary<string, string>
                {
                    { "appId", appId },
                    { "os",  OperatingSystem.IsWindows() ? "Windows" : "macOS" },
                    { "processor", OperatingSystem.IsMacOS() ? System.Runtime.InteropServices.RuntimeInformation.OSArchitecture.ToString().ToLower() : null },
                };

                // SendAsync adds the shared fields such as version, deviceId and token to this
                // form.
                var response = await SendAsync("/check-version", HttpMethod.Post, data, cancellationTokenSec: cancellationTokenSec);
                if (!response.IsSuccessStatusCode)
                {
                    LogHelper.Error(response.StatusCode.ToString(), "GetLatestAppVersionAsync");
                    // This ServiceException is caught below and reported with the generic error
                    // message, not with this text.
                    throw new ServiceException("Access token is empty");
                }

                var json = await response.Content.ReadAsStringAsync();
                var obj = JsonSerializer.Deserialize<CommonResponse<UpdateVersionInfo>>(json);

                // A reply with no Data counts as a failure, unlike in ProductService, which
                // accepts any non-null response.
                if (obj == null || obj.Data == null)
                {
                    throw new ServiceException("Response is empty");
                }

                LogHelper.Debug(obj.Status, nameof(GetLatestAppVersionAsync));

                return new BaseResult<UpdateVersionInfo>(obj);
            }
            catch (HttpRequestException httpEx) when (httpEx.InnerException is SocketException)
            {
                // Only socket-level failures get the network message; every other error gets the
                // generic one.
                return BaseResult<UpdateVersionInfo>.CreateFailureResult(MessageConstants.General.NetworkFailureMessage);
            }
            catch (Exception)
            {
                return BaseResult<UpdateVersionInfo>.CreateFailureResult(MessageConstants.General.GenericErrorMessage);
            }
        }
    }
}
