/*
 * Remote account calls. Each one ends with cancellationTokenSec, an int rather than a
 * CancellationToken. Login and register return AuthInfo; the other calls take an externalToken
 * instead of credentials.
 */
using IxmeZa.Core.Models.Response;
using IxmeZa.Core.Models.Results.Base;

namespace IxmeZa.Core.Services
{
    public interface IAuthService
    {
        Task<BaseResult<AuthInfo>> LoginAsync(
            string username,
            string password,
            string appVersion,
            string appId,
            string deviceId,
            int sourceId,
            string language,
            int cancellationTokenSec);

        Task<BaseResult<AuthInfo>> RegisterAsync(
            string password,
            string refercode,
            string appId,
            string deviceId,
            string language,
            int cancellationTokenSec);

        /// <summary>
        /// Only VerifyEmailAsync wraps a nullable bool, so callers must handle null as well as true
        /// and false.
        /// </summary>
        Task<BaseResult<bool?>> VerifyEmailAsync(
            string externalToken,
            string email,
            string appId,
            string language,
            int cancellationTokenSec);

        Task<BaseResult<bool>> LogoutAsync(
            string externalToken,
            string appId,
            string language,
            int cancellationTokenSec);

        Task<BaseResult<bool>> CheckSessionAsync(
            string externalToken,
            string appId,
            string language,
            int cancellationTokenSec);
    }
}
