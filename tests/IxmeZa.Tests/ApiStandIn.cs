using System.Text.Json;
using IxmeZa.Core.Managers;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using IxmeZa.Stubs.ApiServer;

namespace IxmeZa.Tests;

/// <summary>
///     The account API stand-in, started once for the tests on a free loopback port.
/// </summary>
internal static class ApiStandIn
{
    private static readonly WebApplication App = ApiServerApp.Start(["--urls", "http://127.0.0.1:0"]);

    public static string Url { get; } = App.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();

    /// <summary>
    ///     Points the settings row of gui.db at the stand-in, as the start script does.
    /// </summary>
    public static async Task PointAtAsync(IStateManager stateManager)
    {
        stateManager.SettingState.primaryUrl = Url;
        stateManager.SettingState.ProductionBaseurls = JsonSerializer.Serialize(new[] { Url });
        await stateManager.UpdateSettingsAsync(stateManager.SettingState);
    }

    public static async Task GrantVipAsync(string email, TimeSpan duration)
    {
        using var client = new HttpClient();
        var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "email", email }, { "seconds", ((long)duration.TotalSeconds).ToString() } });
        (await client.PostAsync(Url + "/test/grant-vip", form)).EnsureSuccessStatusCode();
    }
}
