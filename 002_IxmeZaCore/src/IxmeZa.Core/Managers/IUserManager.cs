/*
 * The return type is nested in the UserManager class, so this interface depends on that class.
 * ProcessSubscriptionData is synchronous.
 */
using IxmeZa.Core.Models.Response;

namespace IxmeZa.Core.Managers
{
    public interface IUserManager
    {
        Task<UserManager.VipDurationInfo> GetRemainingVipDurationAsync();
        Task<UserManager.VipDurationInfo> UpdateSubscriptionAsync();
        UserManager.VipDurationInfo ProcessSubscriptionData(SubscriptionInfo data);
    }
}
