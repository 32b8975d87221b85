/*
 * Checks how the user manager turns subscription info into a VIP flag and a remaining time,
 * measured against the server clock when one is set. Each test builds its manager over a
 * StateManager that belongs to the test class instance.
 */
using IxmeZa.Core.Data;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Models.Response;
using IxmeZa.Core.Options;
using IxmeZa.Core.Services;

namespace IxmeZa.Tests;

public class UserManagerTests
{
    private readonly StateManager _stateManager = new(new DataContext());

    private UserManager CreateUserManager() => new(_stateManager, new UserService(_stateManager, new AppSettings()));

    [Fact]
    public void Active_subscription_leaves_the_time_to_expiry_by_the_server_clock()
    {
        // The server clock is set a year behind real time, and expiry is one hour after it.
        // Exactly one hour remains only if the server clock is used; by the local clock the
        // subscription would have lapsed long ago.
        var serverTime = DateTimeOffset.UtcNow.AddYears(-1).ToUnixTimeSeconds();
        _stateManager.ServerState.ActualSystemTime = serverTime;
        var subscription = new SubscriptionInfo { UserId = "7", VipExpiredAt = serverTime + 3600 };

        var duration = CreateUserManager().ProcessSubscriptionData(subscription);

        Assert.True(duration.IsVip);
        Assert.Equal(TimeSpan.FromHours(1), duration.Remaining);
        // The very same object must be stored in the user state.
        Assert.Same(subscription, _stateManager.UserState.SubscriptionInfo);
    }

    [Fact]
    public void Expired_subscription_leaves_no_time()
    {
        // With no server time and expiry a day ago, the subscription is not VIP, and the remaining
        // time is zero rather than a negative day.
        _stateManager.ServerState.ActualSystemTime = null;
        var subscription = new SubscriptionInfo { VipExpiredAt = DateTimeOffset.UtcNow.AddDays(-1).ToUnixTimeSeconds() };

        var duration = CreateUserManager().ProcessSubscriptionData(subscription);

        Assert.False(duration.IsVip);
        Assert.Equal(TimeSpan.Zero, duration.Remaining);
    }
}
