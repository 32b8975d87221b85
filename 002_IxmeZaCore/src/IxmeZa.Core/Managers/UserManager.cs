/*
 * Fetches the user's subscription from the user service and works out how much VIP time is left,
 * measured against the server's clock. GetRemainingVipDurationAsync calls the service with the
 * stored access token and the app version. It records the server timestamp in ServerState, then
 * hands the data to ProcessSubscriptionData, which stores it in UserState and computes the
 * remaining span. UpdateSubscriptionAsync adds one step: it keeps the result in UserState.
 */
using IxmeZa.Core.Models.Response;
using IxmeZa.Core.Services;

namespace IxmeZa.Core.Managers
{
    public sealed class UserManager : IUserManager
    {
        private readonly IStateManager _stateManager;
        private readonly IUserService _userService;

        public UserManager(IStateManager stateManager, IUserService userService)
        {
            _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
            _userService = userService ?? throw new ArgumentNullException(nameof(userService));
        }

        public async Task<VipDurationInfo> GetRemainingVipDurationAsync()
        {
            const int maxTryCount = 10;
            // The token is read with ?., so a state without a user sends a null token; maxTryCount
            // goes to the service unchanged.
            var result = await _userService.GetSubscriptionInfo(_stateManager.UserState.User?.AccessToken, _stateManager.AppState.Version, maxTryCount);
            if (!result.Success || result.Data is null)
            {
                return null;
            }
            // A missing or zero timestamp leaves the earlier server time in place, instead of
            // setting it to the Unix epoch.
            if (result.Timestamp.HasValue && result.Timestamp.Value != 0)
            {
                _stateManager.ServerState.ActualSystemTime = result.Timestamp;
            }
            return ProcessSubscriptionData(result.Data);
        }

        public async Task<VipDurationInfo> UpdateSubscriptionAsync()
        {
            var vipDuration = await GetRemainingVipDurationAsync();
            // A failed fetch keeps the last known duration in UserState rather than clearing it.
            if (vipDuration is not null)
            {
                _stateManager.UserState.RemainingVipDuration = vipDuration;
            }
            return vipDuration;
        }

        public VipDurationInfo ProcessSubscriptionData(SubscriptionInfo data)
        {
            _stateManager.UserState.SubscriptionInfo = data;
            // A known, positive server time wins, otherwise the local UTC clock is used. For
            // example, an expiry of 1000 s against a server time of 400 s leaves 600 s. An expiry
            // of 0, meaning the user never had VIP, gives a negative span, which is clamped to
            // zero.
            var serverTime = _stateManager.ServerState.ActualSystemTime is > 0
                ? DateTimeOffset.FromUnixTimeSeconds(_stateManager.ServerState.ActualSystemTime.Value)
                : DateTimeOffset.UtcNow;
            var expiredAt = DateTimeOffset.FromUnixTimeSeconds(data.VipExpiredAt);
            var remaining = expiredAt - serverTime;
            return new VipDurationInfo
            {
                ExpiredAt = expiredAt,
                Remaining = remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero
            };
        }

        /// <summary>
        ///     The VIP time left, measured against the server's clock.
        /// </summary>
        public class VipDurationInfo
        {
            public DateTimeOffset ExpiredAt { get; set; }
            public TimeSpan Remaining { get; set; }
            public bool IsVip => Remaining > TimeSpan.Zero;
        }
    }
}
