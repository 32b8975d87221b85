using IxmeZa.Core.Enums;

namespace IxmeZa.Tests;

public class AccountTests
{
    [Fact]
    public async Task Register_surfaces_the_password_rule_and_with_a_good_password_signs_in()
    {
        var core = new TestCore();

        var refused = await core.AuthManager.RegisterAsync("a b", "", TestCore.AppId);
        Assert.False(refused.Success);
        Assert.Equal("The password must be at least 6 characters, without spaces.", refused.Message);

        var registered = await core.AuthManager.RegisterAsync("device-pass", "", TestCore.AppId);
        Assert.True(registered.Success);
        Assert.True(core.StateManager.UserState.IsAuthenticated);
        Assert.False(core.StateManager.UserState.RemainingVipDuration!.IsVip);
    }

    [Fact]
    public async Task Verify_email_surfaces_the_address_rule()
    {
        var core = await TestCore.SignedInAsync();

        var refused = await core.AuthManager.VerifyEmailAsync("not-an-address", TestCore.AppId);
        Assert.False(refused.Success);
        Assert.Equal("The email must be a valid email address.", refused.Message);

        Assert.True((await core.AuthManager.VerifyEmailAsync(TestCore.DemoEmail, TestCore.AppId)).Success);
    }

    [Fact]
    public async Task Purchase_url_is_given_to_a_signed_in_user()
    {
        var core = await TestCore.SignedInAsync();
        var user = core.StateManager.UserState.User;

        var result = await core.ProductManager.GetProductUrlAsync(TestCore.AppId, user.ExternalToken, LanguageEnum.en_US);

        Assert.True(result.Success);
        Assert.Equal($"{ApiStandIn.Url}/purchase?user={user.ExternalId}", result.Data);
    }
}
