/*
 * User is read-only here and changes only through SetUser. SubscriptionInfo and
 * RemainingVipDuration are nullable, so read them with a null check.
 */
using IxmeZa.Core.Managers;
using IxmeZa.Core.Models.Data;
using IxmeZa.Core.Models.Response;

namespace IxmeZa.Core.States
{
    public interface IUserState
    {
        public User User { get; }
        public SubscriptionInfo? SubscriptionInfo { get; set; }

        void SetUser(User user);

        bool IsAuthenticated { get; set; }

        UserManager.VipDurationInfo? RemainingVipDuration { get; set; }

        void Reset();
    }
}
