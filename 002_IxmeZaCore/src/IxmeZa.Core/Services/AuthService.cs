/*
 * Client-side authentication calls for login, registration, logout, email verification and session
 * checks, all sent through the inherited SendAsync and returned as BaseResult values. Each method
 * builds a string dictionary of request fields, sends it, parses the JSON body into a
 * CommonResponse and wraps it in a BaseResult. Errors raised inside each method's try block come
 * back as failure results rather than exceptions: socket-level HttpRequestExceptions map to the
 * network failure message, and anything else maps to the generic error message. CheckSessionAsync
 * is the exception, since it turns every caught error into a success result holding true.
 * Registration and email verification read 422 bodies by hand to surface the first field error
 * message.
 */
using IxmeZa.Core.Constants;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Models.Response;
using IxmeZa.Core.Models.Results.Base;
using IxmeZa.Core.Options;
using IxmeZa.Core.States;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;

namespace IxmeZa.Core.Services
{
    public class AuthService : BaseService, IAuthService
    {
        public AuthService(IStateManager stateManager, IAppSettings appSettings)
            : base(stateManager, appSettings)
        {
        }

        /// <summary>
        /// Posts the credentials and device description to /login. A non-success status is only
        /// logged, so an error body still goes through the same deserialization and reaches the
        /// caller as a BaseResult built from the server's own status and message.
        /// </summary>
        public async Task<BaseResult<AuthInfo>> LoginAsync(string username, string password, string appVersion,
            string appId, string deviceId, int sourceId, string language, int cancellationTokenSec)
        {
            try
            {
                // The field carries the literal "true" only while the tunnel flag is set, and an
                // empty string otherwise.
                string isUdp = AppState.IsTunEnabled ? "true" : "";
                string conn = "all";

                // The "os" entry reports every non-Windows platform as "macOS". For example, a
                // Windows version with Major 10 and Build 19045 yields "v:10 (19045)" for
                // osVersion.
                var requestData = new Dictionary<string, string>
                {
                    { "username", username }, { "password", password }, { "appId", appId }, { "version", appVersion },
                    { "osVersion", $"v:{Environment.OSVersion.Version.Major} ({Environment.OSVersion.Version.Build})" },
                    { "os", OperatingSystem.IsWindows() ? "Windows" : "macOS" }, { "deviceId", deviceId },
                    { "sourceId", sourceId.ToString() }, { "is_udp", isUdp }, { "connection", conn }
                };

                // The stopwatch wraps only the SendAsync call, so reading and parsing the body are
                // not included in the logged time.
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                var response = await SendAsync("/login", HttpMethod.Post, requestData, null, language, cancellationTokenSec);
                stopwatch.Stop();

                LogHelper.Information($"User Login Execution Time: {stopwatch.ElapsedMilliseconds} ms", nameof(LoginAsync));

                if (!response.IsSuccessStatusCode)
                {
                    LogHelper.Error(response.StatusCode.ToString(), nameof(LoginAsync));
                }

                // A body that is not valid JSON makes Deserialize throw a JsonException, which
                // ends in the generic failure result below.
                var responseContent = await response.Content.ReadAsStringAsync();
                CommonResponse<AuthInfo>? desResponse = JsonSerializer.Deserialize<CommonResponse<AuthInfo>>(responseContent);
                // A literal JSON null body deserializes to null. Throwing here sends that case to
                // the generic catch.
                if (desResponse == null)
                {
                    throw new InvalidOperationException("Failed to receive data from server");
                }

                LogHelper.Debug(desResponse.Status, nameof(LoginAsync));
                return new BaseResult<AuthInfo>(desResponse);
            }
            catch (HttpRequestException ex) when (ex.InnerException is SocketException)
            {
                // The filter requires a SocketException as the inner exception; other
                // HttpRequestExceptions and timeouts fall through to the generic catch.
                return BaseResult<AuthInfo>.CreateFailureResult(MessageConstants.General.NetworkFailureMessage);
            }
            catch (Exception)
            {
                return BaseResult<AuthInfo>.CreateFailureResult(MessageConstants.General.GenericErrorMessage);
            }
        }

        /// <summary>
        /// Registration sends no username. The server-side "lang" value comes from the user's
        /// language setting, while the language parameter goes separately to SendAsync.
        /// </summary>
        public async Task<BaseResult<AuthInfo>> RegisterAsync(string password, string refercode, string appId,
            string deviceId, string language, int cancellationTokenSec)
        {
            // Any language other than the two listed falls back to "zhs". This switch runs outside
            // the try block, so an error here is not turned into a failure result.
            string lang;
            switch (_stateManager.SettingState.Language)
            {
                case LanguageEnum.zh_Hans:
                    lang = "zhs";
                    break;
                case LanguageEnum.en_US:
                    lang = "en";
                    break;
                default:
                    lang = "zhs";
                    break;
            }

            string isUdp = AppState.IsTunEnabled ? "true" : "";
            string conn = "all";

            try
            {
                var requestData = new Dictionary<string, string>
                {
                    { "password", password }, { "referCode", refercode }, { "appId", appId },
                    { "osVersion", $"v:{Environment.OSVersion.Version.Major} ({Environment.OSVersion.Version.Build})" },
                    { "os", OperatingSystem.IsWindows() ? "Windows" : "macOS" }, { "deviceId", deviceId }, { "lang", lang }, { "is_udp", isUdp }, { "connection", conn }
                };

                // A 422 response is parsed by hand below. Every other status, success or not, goes
                // through normal deserialization into AuthInfo.
                var response = await SendAsync("/register", HttpMethod.Post, requestData, null, language, cancellationTokenSec);
                CommonResponse<AuthInfo>? desResponse = null;

                // 處理 422 狀態碼
                if (response.StatusCode == HttpStatusCode.UnprocessableEntity)
                {
                    // GetProperty throws if the body has no "status" key; that error ends in the
                    // generic failure result.
                    using var jsonDoc = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
                    var statusProperty = jsonDoc.RootElement.GetProperty("status");
                    // When a 422 body's status is anything other than "fail", desResponse stays
                    // null and the null check below turns it into the generic failure.
                    if (statusProperty.GetString() == "fail")
                    {
                        // This is deserialized as object only to recover the status value without
                        // requiring the data to match AuthInfo.
                        var data = JsonSerializer.Deserialize<CommonResponse<object>>(jsonDoc.RootElement.GetRawText());
                        string errorMessage = MessageConstants.General.GenericErrorMessage;
                        // For example, with {"status":"fail","data":{"password":["too short"]}}
                        // the message becomes "too short". A missing, empty or non-array password
                        // entry keeps the generic message, and only the first entry is used.
                        if (jsonDoc.RootElement.TryGetProperty("data", out var dataProperty) &&
                            dataProperty.TryGetProperty("password", out var passwordProperty) &&
                            passwordProperty.ValueKind == JsonValueKind.Array &&
                            passwordProperty.GetArrayLength() > 0)
                        {
                            var firstError = passwordProperty[0].GetString();
                            if (!string.IsNullOrEmpty(firstError))
                            {
                                errorMessage = firstError;
                            }
                        }
                        // The 422 result carries no AuthInfo. The status falls back to "fail" when
                        // deserialization produced nothing.
                        desResponse = new CommonResponse<AuthInfo>
                        {
                            Status = data?.Status ?? "fail",
                            Message = errorMessage,
                            Data = null
                        };
                    }
                }
                else
                {
                    // 其他狀態碼按正常成功處理
                    var responseContent = await response.Content.ReadAsStringAsync();
                    desResponse = JsonSerializer.Deserialize<CommonResponse<AuthInfo>>(responseContent);
                }

                // Logging happens after parsing so that the 422 path still yields its field
                // message; the status code is logged in addition.
                if (!response.IsSuccessStatusCode)
                {
                    LogHelper.Error(response.StatusCode.ToString(), nameof(RegisterAsync));
                }

                if (desResponse == null)
                {
                    throw new InvalidOperationException("Failed to receive data from server");
                }
                LogHelper.Debug(desResponse.Status, nameof(RegisterAsync));
                return new BaseResult<AuthInfo>(desResponse);
            }
            catch (HttpRequestException ex) when (ex.InnerException is SocketException)
            {
                return BaseResult<AuthInfo>.CreateFailureResult(MessageConstants.General.NetworkFailureMessage);
            }
            catch (Exception)
            {
                return BaseResult<AuthInfo>.CreateFailureResult(MessageConstants.General.GenericErrorMessage);
            }
        }

        /// <summary>
        /// Posts only the token and appId. Unlike login, a non-success status is thrown
        /// immediately, so the caller gets the generic failure message rather than any server
        /// message.
        /// </summary>
        public async Task<BaseResult<bool>> LogoutAsync(string externalToken, string appId, string language, int cancellationTokenSec)
        {
            try
            {
                var requestData = new Dictionary<string, string>
                {
                    { "token", externalToken }, { "appId", appId }
                };
                var response = await SendAsync("/logout", HttpMethod.Post, requestData, null, language, cancellationTokenSec);

                if (!response.IsSuccessStatusCode)
                {
                    LogHelper.Error(response.StatusCode.ToString(), nameof(LogoutAsync));
                    throw new InvalidOperationException($"Received response:{response.StatusCode}");
                }

                // This step is reached only for success statuses.
                var responseContent = await response.Content.ReadAsStringAsync();
                CommonResponse<bool>? desResponse = JsonSerializer.Deserialize<CommonResponse<bool>>(responseContent);
                if (desResponse == null)
                {
                    throw new InvalidOperationException("Failed to receive data from server");
                }

                LogHelper.Debug(desResponse.Status, nameof(LogoutAsync));
                return new BaseResult<bool>(desResponse);
            }
            catch (HttpRequestException ex) when (ex.InnerException is SocketException)
            {
                return BaseResult<bool>.CreateFailureResult(MessageConstants.General.NetworkFailureMessage);
            }
            catch (Exception)
            {
                return BaseResult<bool>.CreateFailureResult(MessageConstants.General.GenericErrorMessage);
            }
        }

        /// <summary>
        /// Mirrors RegisterAsync's 422 handling but reads the "email" error array. The data type is
        /// bool? so that the 422 path can leave Data unset.
        /// </summary>
        public async Task<BaseResult<bool?>> VerifyEmailAsync(string externalToken, string email, string appId,
            string language, int cancellationTokenSec)
        {
            // The mapping is the same as in RegisterAsync: unknown settings fall back to "zhs".
            string lang;
            switch (_stateManager.SettingState.Language)
            {
                case LanguageEnum.zh_Hans:
                    lang = "zhs";
                    break;
                case LanguageEnum.en_US:
                    lang = "en";
                    break;
                default:
                    lang = "zhs";
                    break;
            }

            try
            {
                var requestData = new Dictionary<string, string> { { "email", email }, { "token", externalToken }, { "appId", appId }, { "lang", lang } };

                var response = await SendAsync("/verify-email", HttpMethod.Post, requestData, null, language, cancellationTokenSec);
                CommonResponse<bool?>? desResponse = null;

                // 處理 422 狀態碼
                if (response.StatusCode == HttpStatusCode.UnprocessableEntity)
                {
                    // As in RegisterAsync, a missing "status" key or a non-"fail" value ends in
                    // the generic failure result.
                    using var jsonDoc = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
                    var statusProperty = jsonDoc.RootElement.GetProperty("status");
                    if (statusProperty.GetString() == "fail")
                    {
                        var data = JsonSerializer.Deserialize<CommonResponse<object>>(jsonDoc.RootElement.GetRawText());
                        string errorMessage = MessageConstants.General.GenericErrorMessage;
                        // For example, with data {"email":["already used"]} the message becomes
                        // "already used". Otherwise it stays generic.
                        if (jsonDoc.RootElement.TryGetProperty("data", out var dataProperty) &&
                            dataProperty.TryGetProperty("email", out var emailProperty) &&
                            emailProperty.ValueKind == JsonValueKind.Array &&
                            emailProperty.GetArrayLength() > 0)
                        {
                            var firstError = emailProperty[0].GetString();
                            if (!string.IsNullOrEmpty(firstError))
                            {
                                errorMessage = firstError;
                            }
                        }
                        // Data is left at its default, so callers see only the status and the
                        // message on a 422.
                        desResponse = new CommonResponse<bool?>
                        {
                            Status = data?.Status ?? "fail",
                            Message = errorMessage
                        };
                    }
                }
                else
                {
                    // 其他狀態碼按正常成功處理
                    var responseContent = await response.Content.ReadAsStringAsync();
                    desResponse = JsonSerializer.Deserialize<CommonResponse<bool?>>(responseContent);
                }
                if (!response.IsSuccessStatusCode)
                {
                    LogHelper.Error(response.StatusCode.ToString(), nameof(VerifyEmailAsync));
                }

                if (desResponse == null)
                {
                    throw new InvalidOperationException("Failed to receive data from server");
                }

                LogHelper.Debug(desResponse.Status, nameof(VerifyEmailAsync));
                return new BaseResult<bool?>(desResponse);
            }
            catch (HttpRequestException ex) when (ex.InnerException is SocketException)
            {
                return BaseResult<bool?>.CreateFailureResult(MessageConstants.General.NetworkFailureMessage);
            }
            catch (Exception)
            {
                return BaseResult<bool?>.CreateFailureResult(MessageConstants.General.GenericErrorMessage);
            }
        }

        /// <summary>
        /// Ignores its appId parameter and takes appId, sourceId, version, deviceId and externalId
        /// from app settings and state. The fields travel as a GET query string instead of a body.
        /// </summary>
        public async Task<BaseResult<bool>> CheckSessionAsync(string externalToken, string appId,
            string language, int cancellationTokenSec)
        {
            try
            {
                // Reading UserState.User.ExternalId requires a current user. Any error while
                // building these fields is caught below and reported as a success result holding
                // true.
                var requestData = new Dictionary<string, string>
                {
                    { "token", externalToken }, { "version", _stateManager.AppState.Version },
                    { "sourceId", _appSettings.SourceId.ToString() }, { "appId", _appSettings.AppId },
                    { "deviceId", _stateManager.AppState.DeviceId }, { "os", OperatingSystem.IsWindows() ? "Windows" : "macOS" },
                    { "osVersion", $"v:{Environment.OSVersion.Version.Major} ({Environment.OSVersion.Version.Build})" }, { "externalId", _stateManager.UserState.User.ExternalId }
                };

                // Only values are URL-encoded, not keys. For example, a version of "1.2 beta" is
                // sent as "version=1.2+beta".
                string paramString = string.Join("&", requestData.Select(kvp => kvp.Key + "=" + WebUtility.UrlEncode(kvp.Value)));

                // No body is passed for GET; the whole payload is in the query string appended to
                // the path.
                var response = await SendAsync("/check-session-2?" + paramString, HttpMethod.Get, null, null, language,
                    cancellationTokenSec);

                // A non-success status throws here, and the catch below converts it into the same
                // success-true result.
                if (!response.IsSuccessStatusCode)
                {
                    LogHelper.Error(response.StatusCode.ToString(), nameof(CheckSessionAsync));
                    throw new InvalidOperationException($"Received response:{response.StatusCode}");
                }

                var responseContent = await response.Content.ReadAsStringAsync();
                CommonResponse<bool>? desResponse = JsonSerializer.Deserialize<CommonResponse<bool>>(responseContent);
                if (desResponse == null)
                {
                    throw new InvalidOperationException("Failed to receive data from server");
                }

                LogHelper.Debug(desResponse.Status, nameof(CheckSessionAsync));
                return new BaseResult<bool>(desResponse);
            }
            catch (Exception)
            {
                // Every caught exception, including network errors and non-success statuses,
                // returns success with true and a null second argument rather than a failure.
                return BaseResult<bool>.CreateSuccessResult(true, null);
            }
        }
    }
}
