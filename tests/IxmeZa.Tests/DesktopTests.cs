using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.ReactiveUI;
using Avalonia.VisualTree;
using DialogHostAvalonia;
using IxmeZa.Core.Constants;
using IxmeZa.Core.Data;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Options;
using IxmeZa.Core.Services;
using IxmeZa.Desktop;
using IxmeZa.Desktop.Controls.Dialogs;
using IxmeZa.Desktop.ViewModels;
using IxmeZa.Desktop.ViewModels.Dialogs;
using IxmeZa.Desktop.ViewModels.Pages;
using IxmeZa.Desktop.Views;
using IxmeZa.Desktop.Views.Dialogs;
using IxmeZa.Desktop.Views.Pages.Settings;

[assembly: AvaloniaTestApplication(typeof(IxmeZa.Tests.DesktopTests))]

namespace IxmeZa.Tests;

public class DesktopTests
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UseReactiveUI().UseHeadless(new AvaloniaHeadlessPlatformOptions());

    /// <summary>
    ///     The desktop started as Program starts it, against the API stand-in.
    /// </summary>
    private static async Task<(AppServices Services, MainWindow Window, MainWindowViewModel ViewModel)> StartAsync(string? version = null)
    {
        var services = new AppServices(new AppSettings { AppId = TestCore.AppId, SourceId = 1, RsaPublicKey = TestCore.PublicKey });
        services.Start();
        services.StateManager.AppState.Version = version ?? services.StateManager.AppState.Version;
        await ApiStandIn.PointAtAsync(services.StateManager);
        var window = new MainWindow(services);
        window.Show();
        return (services, window, (MainWindowViewModel)window.DataContext!);
    }

    private static async Task<(AppServices Services, MainWindow Window, MainWindowViewModel ViewModel)> SignedInAsync()
    {
        var desktop = await StartAsync();
        desktop.ViewModel.SignIn.Email = TestCore.DemoEmail;
        desktop.ViewModel.SignIn.Password = TestCore.DemoPassword;
        await desktop.ViewModel.SignIn.SignInAsync();
        await Until(() => !desktop.Services.StateManager.ServerState.IsRefreshing);
        return desktop;
    }

    private static async Task Until(Func<bool> condition)
    {
        for (var i = 0; i < 1200 && !condition(); i++)
        {
            await Task.Delay(50);
        }
        Assert.True(condition());
    }

    /// <summary>
    ///     The settings page as a user reaches it, from the profile page.
    /// </summary>
    private static SettingsViewModel OpenSettings(MainWindow window, MainWindowViewModel viewModel)
    {
        viewModel.ShowProfile();
        window.UpdateLayout();
        ((ProfileViewModel)viewModel.CurrentPage).GoToSettings();
        window.UpdateLayout();
        return (SettingsViewModel)viewModel.CurrentPage;
    }

    private static T Find<T>(Visual root) where T : Visual => root.GetVisualDescendants().OfType<T>().First();

    [AvaloniaFact]
    public async Task Start_offers_a_newer_version_and_confirming_downloads_it()
    {
        await StartAsync("0.9.0");
        var host = DialogHost.Find(WindowDialogControl.MainDialogIdentifier)!;
        await Until(() => host.CurrentContent is UpdateVersionDialogView);
        var dialog = (UpdateVersionDialogView)host.CurrentContent!;

        dialog.OnConfirmClick(null!, new RoutedEventArgs());

        var file = Path.Combine(TestHome.Path, "Downloads", "IxmeZa-Setup.zip");
        var dialogViewModel = (UpdateVersionDialogViewModel)dialog.DataContext!;
        await Until(() => dialogViewModel.Message != string.Empty);
        Assert.Equal(string.Format(ViewModelBase.Translate("DialogUpdateDownloaded_Text"), file), dialogViewModel.Message);
        Assert.Equal(4 * 1024 * 1024, new FileInfo(file).Length);
    }

    [AvaloniaFact]
    public async Task Signed_out_the_window_shows_the_sign_in_view_and_a_refused_sign_in_the_servers_message()
    {
        var (_, window, viewModel) = await StartAsync();

        Assert.True(Find<SignInView>(window).IsEffectivelyVisible);
        Assert.DoesNotContain(window.GetVisualDescendants().OfType<ServerView>(), view => view.IsEffectivelyVisible);

        viewModel.SignIn.Email = TestCore.DemoEmail;
        await viewModel.SignIn.SignInAsync();

        Assert.Equal("The e-mail or the password is wrong.", viewModel.SignIn.Message);
        Assert.False(viewModel.IsSignedIn);
    }

    [AvaloniaFact]
    public async Task Signing_in_shows_the_pinged_nodes()
    {
        var (services, window, _) = await SignedInAsync();
        var serverState = services.StateManager.ServerState;

        Assert.False(Find<SignInView>(window).IsEffectivelyVisible);
        Assert.Equal(5, Find<ServerView>(window).GetLogicalDescendants().OfType<ListBox>().Single().ItemCount);
        Assert.Equal(["JP", "SG", "US", "HK"], serverState.Nodes.Where(n => !n.IsSmartConnect).Select(n => n.CountryCode));
        Assert.True(serverState.Nodes.Single(n => n.CountryCode == "US").IsVip);
        Assert.Equal(5, serverState.SmartConnectNode!.Servers.Count);
        Assert.Same(serverState.SmartConnectNode, serverState.CurrentSelectedNode);
        // each node pinged through ports of its own, the delay core stopped afterwards
        var japan = serverState.Nodes.Single(n => n.CountryCode == "JP");
        Assert.All(serverState.Nodes, node => Assert.NotEqual(0, node.Delay));
        Assert.Equal([11830, 11831], japan.Servers.Select(s => s.Routing.AssignedOutboundPort));
        Assert.All(japan.Servers, server => Assert.NotNull(server.ServerLatency));
        Assert.Null(services.ProcessManager.DelayProcessId);
    }

    [AvaloniaFact]
    public async Task Connect_serves_the_local_proxy_until_disconnected()
    {
        var (services, _, viewModel) = await SignedInAsync();

        ((ServerViewModel)viewModel.CurrentPage).SelectedNode = services.StateManager.ServerState.Nodes.Single(n => n.CountryCode == "JP");
        await viewModel.ToggleConnectionAsync();
        var processId = services.ProcessManager.ConnectionProcessId!.Value;
        Assert.Equal(ViewModelBase.Translate("ConnectConnected_Text"), viewModel.ConnectionStatusText);
        using (var client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy("127.0.0.1", 11801), UseProxy = true }))
        {
            Assert.Equal("ok", (string)JsonNode.Parse(await client.GetStringAsync(ApiStandIn.Url + "/health"))!["status"]!);
        }

        await viewModel.ToggleConnectionAsync();
        Assert.Equal(ViewModelBase.Translate("ConnectDisconnect_Text"), viewModel.ConnectionStatusText);
        Assert.False(services.ProcessManager.IsProcessRunning(processId));
    }

    [AvaloniaFact]
    public async Task A_refresh_that_gets_no_nodes_shows_the_network_failure_message()
    {
        var (_, _, viewModel) = await SignedInAsync();
        // signing out on another device ends the account's sessions, so the server list is refused
        await (await TestCore.SignedInAsync()).AuthManager.LogoutAsync(TestCore.AppId);

        await ((ServerViewModel)viewModel.CurrentPage).RefreshNodesAsync();

        Assert.Equal(ViewModelBase.Translate(MessageConstants.General.NetworkFailureMessage), viewModel.Message);
    }

    [AvaloniaFact]
    public async Task Vip_counter_counts_down_the_remaining_vip_time()
    {
        await ApiStandIn.GrantVipAsync("vip@ixmeza.test", TimeSpan.FromDays(2));
        var (services, _, viewModel) = await StartAsync();
        Assert.Equal(viewModel.VipDuration.VipTimePlaceholder, viewModel.VipDuration.RemainingVipTime);

        viewModel.SignIn.Email = "vip@ixmeza.test";
        viewModel.SignIn.Password = "vip12345";
        await viewModel.SignIn.SignInAsync();
        await Until(() => !services.StateManager.ServerState.IsRefreshing);

        var oneDay23Hours = string.Format(ViewModelBase.Translate("VipRemainingTime_Text"), 1, TimeSpan.FromHours(23));
        Assert.StartsWith(oneDay23Hours[..^5], viewModel.VipDuration.RemainingVipTime);
    }

    [AvaloniaFact]
    public async Task Profile_shows_the_user_and_copies_the_id_to_the_clipboard()
    {
        var (services, window, viewModel) = await SignedInAsync();
        await Until(() => services.VersionInfo is not null);
        viewModel.ShowProfile();
        window.UpdateLayout();
        var profile = (ProfileViewModel)viewModel.CurrentPage;
        Assert.Equal(TestCore.DemoEmail, profile.AuthService.CurrentUser.Profile!.Email);
        Assert.True(profile.AuthService.UpdateInfo!.IsUpToDate);

        Find<ProfileView>(window).OnCopyUserIdentifierClicked(null!, new RoutedEventArgs());

        await Until(() => viewModel.Message == ViewModelBase.Translate(MessageConstants.General.CopyTextSuccessMessage));
        Assert.Equal(services.StateManager.UserState.SubscriptionInfo!.UserId, await window.Clipboard!.TryGetTextAsync());
    }

    [AvaloniaFact]
    public async Task Routing_and_language_are_saved_and_only_another_language_asks_for_a_restart()
    {
        var (services, window, viewModel) = await SignedInAsync();
        var started = services.StateManager.SettingState.InitializedLanguage;
        var settings = OpenSettings(window, viewModel);
        var routing = settings.Routing.RoutingRules.Single(r => r.Routing != services.StateManager.SettingState.Routing);

        settings.Routing.SelectedRoutingRule = routing;
        settings.Language.SelectedLanguage = settings.Language.Languages.Single(l => l.Language != started);
        Assert.True(Find<LanguageView>(window).FindControl<TextBlock>("LanguageRestartMessage")!.IsVisible);

        // the next start reads both back, and keeps the API's address
        var next = new StateManager(new DataContext());
        await Until(() =>
        {
            new AppManager(new DataContext(), next, new ToolService(next, services.AppSettings)).InitApp(TestCore.AppId);
            return next.SettingState.Routing == routing.Routing && next.SettingState.InitializedLanguage != started;
        });
        Assert.Equal(ApiStandIn.Url, next.SettingState.primaryUrl);

        // back to the language the app started with, on a new settings page: no restart
        settings = OpenSettings(window, viewModel);
        settings.Language.SelectedLanguage = settings.Language.Languages.Single(l => l.Language == started);
        Assert.False(Find<LanguageView>(window).FindControl<TextBlock>("LanguageRestartMessage")!.IsVisible);
    }

    [AvaloniaFact]
    public async Task Refreshing_the_rule_files_puts_them_beside_the_proxy_core()
    {
        var (_, window, viewModel) = await SignedInAsync();
        var files = typeof(CoreConstants.FileData).GetProperties().Select(p => (CoreConstants.ConfigFile)p.GetValue(null)!).ToList();
        // the download host can't be reached from here: the stand-in serves the files
        files.ForEach(file => file.Url = $"{ApiStandIn.Url}/files/{file.Name}?bytes=16");

        await OpenSettings(window, viewModel).Routing.OnRefreshRoutingRules();

        Assert.Equal(ViewModelBase.Translate(MessageConstants.Settings.RoutingRulesRefreshSuccess), viewModel.Message);
        Assert.All(files, file => Assert.Equal(16, new FileInfo(file.GetFilePath()).Length));

        // a download that breaks off leaves the file as it was
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        _ = Task.Run(async () =>
        {
            using var client = await listener.AcceptTcpClientAsync();
            await client.GetStream().ReadAsync(new byte[4096]);
            await client.GetStream().WriteAsync("HTTP/1.1 200 OK\r\nContent-Length: 1000\r\n\r\npartial"u8.ToArray());
        });
        files[0].Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/{files[0].Name}";
        await OpenSettings(window, viewModel).Routing.OnRefreshRoutingRules();
        listener.Stop();
        Assert.Equal(16, new FileInfo(files[0].GetFilePath()).Length);
    }

    [AvaloniaFact]
    public async Task Sign_out_returns_to_the_sign_in_view_clears_the_state_and_ends_the_session()
    {
        var (services, window, viewModel) = await SignedInAsync();
        var otherDevice = await TestCore.SignedInAsync();
        Assert.True((await otherDevice.AuthManager.CheckSessionAsync(TestCore.AppId)).Data);
        viewModel.ShowProfile();

        await ((ProfileViewModel)viewModel.CurrentPage).OnSignOutClicked();

        Assert.True(Find<SignInView>(window).IsEffectivelyVisible);
        Assert.False(services.StateManager.UserState.IsAuthenticated);
        Assert.Null(services.StateManager.UserState.RemainingVipDuration);
        Assert.Empty(services.StateManager.ServerState.Nodes);
        Assert.False((await otherDevice.AuthManager.CheckSessionAsync(TestCore.AppId)).Data);
    }

    [AvaloniaFact]
    public async Task Minimize_dialog_confirm_minimizes_to_the_tray()
    {
        var (services, window, _) = await StartAsync();
        var dialog = new MinimizeDialogView(services.WindowState);
        _ = DialogHost.Show(dialog, WindowDialogControl.MainDialogIdentifier);

        dialog.OnConfirmClick(null, new RoutedEventArgs());

        Assert.True(services.WindowState.IsMinimizedToTray);
        Assert.False(window.IsVisible);
        Assert.False(DialogHost.Find(WindowDialogControl.MainDialogIdentifier)!.IsOpen);
    }

    [AvaloniaFact]
    public async Task Closing_the_window_asks_first()
    {
        var (_, window, _) = await StartAsync();

        window.Close();

        Assert.True(window.IsVisible);
        Assert.IsType<ExitDialogView>(DialogHost.Find(WindowDialogControl.MainDialogIdentifier)!.CurrentContent);
    }
}
