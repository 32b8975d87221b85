/*
 * User calls authenticated by access token. GetUserInfo returns only a bool, while
 * GetSubscriptionInfo also takes the app version.
 */
using IxmeZa.Core.Models.Results.Base;
using IxmeZa.Core.Models.Response;

namespace IxmeZa.Core.Services
{
    public interface IUserService
    {
        Task<BaseResult<bool>> GetUserInfo(
            string accessToken,
            int cancellationTokenSec);

        Task<BaseResult<SubscriptionInfo>> GetSubscriptionInfo(
            string accessToken,
            string appVersion,
            int cancellationTokenSec);
    }
}
