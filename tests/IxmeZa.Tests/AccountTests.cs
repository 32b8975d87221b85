using IxmeZa.Core.Enums;
using IxmeZa.Core.Managers;

namespace IxmeZa.Tests;

public class AccountTests
{
    [Fact]
    public async Task Sign_in_fills_the_user_the_vip_duration_and_the_nodes()
    {
        await ApiStandIn.GrantVipAsync("vip@ixmeza.test", TimeSpan.FromDays(30));
        var core = new TestCore();

        var result = await core.AuthManager.LoginAsync("vip@ixmeza.test", "vip12345", TestCore.AppId, 1);

        Assert.True(result.Success);
        var state = core.StateManager;
        Assert.True(state.UserState.IsAuthenticated);
        Assert.Equal("vip@ixmeza.test", state.UserState.User.Email);
        Assert.True(state.UserState.RemainingVipDuration!.IsVip);
        Assert.InRange(state.UserState.RemainingVipDuration.Remaining, TimeSpan.FromDays(29), TimeSpan.FromDays(30));
        Assert.Equal(5, state.ServerState.Nodes.Count);
        Assert.Same(state.ServerState.SmartConnectNode, state.ServerState.CurrentSelectedNode);
    }

    [Fact]
    public async Task Sign_in_with_a_wrong_password_fails_with_the_servers_message()
    {
        var core = new TestCore();

        var result = await core.AuthManager.LoginAsync(TestCore.DemoEmail, "wrong-password", TestCore.AppId, 1);

        Assert.False(result.Success);
        Assert.Equal("The e-mail or the password is wrong.", result.Message);
        Assert.False(core.StateManager.UserState.IsAuthenticated);
    }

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
    public async Task Logout_resets_the_state_and_ends_the_session()
    {
        var core = await TestCore.SignedInAsync();
        var otherDevice = await TestCore.SignedInAsync();
        Assert.True((await otherDevice.AuthManager.CheckSessionAsync(TestCore.AppId)).Data);

        var result = await core.AuthManager.LogoutAsync(TestCore.AppId);

        Assert.True(result.Success);
        Assert.False(core.StateManager.UserState.IsAuthenticated);
        Assert.Empty(core.StateManager.ServerState.Nodes);
        Assert.Null(core.StateManager.UserState.RemainingVipDuration);
        Assert.False((await otherDevice.AuthManager.CheckSessionAsync(TestCore.AppId)).Data);
    }

    [Fact]
    public async Task Version_check_tells_whether_a_newer_version_is_out()
    {
        var core = new TestCore();

        core.StateManager.AppState.Version = "0.9.0";
        var outdated = await core.AppManager.CheckForVersionUpdate(TestCore.AppId);
        Assert.True(outdated.HasUpdate);
        Assert.False(core.StateManager.AppState.IsLatestVersion);
        Assert.Equal(ApiStandIn.Url + "/files/IxmeZa-Setup.zip", outdated.DownloadUrl);

        core.StateManager.AppState.Version = "1.0.0";
        await core.AppManager.CheckForVersionUpdate(TestCore.AppId);
        Assert.True(core.StateManager.AppState.IsLatestVersion);
    }

    [Fact]
    public async Task Saved_settings_come_back_at_the_next_start()
    {
        var core = new TestCore();
        core.StateManager.SettingState.Routing = RoutingEnum.Rule;
        core.StateManager.SettingState.Language = LanguageEnum.en_US;
        Assert.True(await core.StateManager.UpdateSettingsAsync(core.StateManager.SettingState));

        var next = new StateManager(new IxmeZa.Core.Data.DataContext());
        new AppManager(new IxmeZa.Core.Data.DataContext(), next, new IxmeZa.Core.Services.ToolService(next, new IxmeZa.Core.Options.AppSettings())).InitApp(TestCore.AppId);

        Assert.Equal(RoutingEnum.Rule, next.SettingState.Routing);
        Assert.Equal(LanguageEnum.en_US, next.SettingState.InitializedLanguage);
        Assert.Equal(ApiStandIn.Url, next.SettingState.primaryUrl);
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
