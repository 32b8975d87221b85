using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using Avalonia.ReactiveUI;
using Avalonia.VisualTree;
using DialogHostAvalonia;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Options;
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
    private static async Task<(AppServices Services, MainWindow Window, MainWindowViewModel ViewModel)> StartAsync()
    {
        var services = new AppServices(new AppSettings { AppId = TestCore.AppId, SourceId = 1, RsaPublicKey = TestCore.PublicKey });
        services.Start();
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

    private static T Find<T>(Visual root) where T : Visual => root.GetVisualDescendants().OfType<T>().First();

    [AvaloniaFact]
    public async Task Signed_out_the_window_shows_the_sign_in_view_and_asks_for_both_fields()
    {
        var (_, window, viewModel) = await StartAsync();

        Assert.True(Find<SignInView>(window).IsEffectivelyVisible);
        Assert.DoesNotContain(window.GetVisualDescendants().OfType<ServerView>(), view => view.IsEffectivelyVisible);

        viewModel.SignIn.Password = "something";
        await viewModel.SignIn.SignInAsync();

        Assert.Equal(ViewModelBase.Translate("MessageSignInFieldsEmpty_Text"), viewModel.SignIn.Message);
        Assert.False(viewModel.IsSignedIn);
    }

    [AvaloniaFact]
    public async Task Signing_in_shows_the_nodes_and_connect_changes_the_status()
    {
        var (services, window, viewModel) = await SignedInAsync();

        Assert.False(Find<SignInView>(window).IsEffectivelyVisible);
        var nodeList = Find<ServerView>(window).GetLogicalDescendants().OfType<ListBox>().Single();
        Assert.Equal(5, nodeList.ItemCount);
        Assert.All(services.StateManager.ServerState.Nodes, node => Assert.NotEqual(0, node.Delay));

        await viewModel.ToggleConnectionAsync();
        Assert.Equal(ViewModelBase.Translate("ConnectConnected_Text"), viewModel.ConnectionStatusText);
        Assert.True(services.ProcessManager.IsProcessRunning(services.ProcessManager.ConnectionProcessId!.Value));

        await viewModel.ToggleConnectionAsync();
        Assert.Equal(ViewModelBase.Translate("ConnectDisconnect_Text"), viewModel.ConnectionStatusText);
        Assert.Null(services.ProcessManager.ConnectionProcessId);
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

        Assert.StartsWith("VIP 1d 23:", viewModel.VipDuration.RemainingVipTime);
    }

    [AvaloniaFact]
    public async Task Routing_and_language_are_saved_and_only_another_language_asks_for_a_restart()
    {
        var (services, window, viewModel) = await SignedInAsync();
        viewModel.ShowSettings();
        window.UpdateLayout();
        var settings = (SettingsViewModel)viewModel.CurrentPage;
        var restartMessage = Find<LanguageView>(window).FindControl<TextBlock>("LanguageRestartMessage")!;
        var started = services.StateManager.SettingState.InitializedLanguage;

        settings.Language.SelectedLanguage = settings.Language.Languages.Single(l => l.Language == started);
        Assert.False(restartMessage.IsVisible);

        settings.Routing.SelectedRoutingRule = settings.Routing.RoutingRules.Single(r => r.Routing != services.StateManager.SettingState.Routing);
        await settings.Routing.Saving;
        settings.Language.SelectedLanguage = settings.Language.Languages.Single(l => l.Language != started);
        await settings.Language.Saving;
        Assert.True(restartMessage.IsVisible);

        var saved = new AppServices(services.AppSettings);
        saved.AppManager.InitApp(TestCore.AppId);
        Assert.Equal(settings.Routing.SelectedRoutingRule.Routing, saved.StateManager.SettingState.Routing);
        Assert.NotEqual(started, saved.StateManager.SettingState.Language);
    }

    [AvaloniaFact]
    public async Task Sign_out_returns_to_the_sign_in_view_and_clears_the_state()
    {
        var (services, window, viewModel) = await SignedInAsync();
        viewModel.ShowProfile();
        var profile = (ProfileViewModel)viewModel.CurrentPage;
        Assert.Equal(services.StateManager.UserState.SubscriptionInfo!.UserId, profile.AuthService.CurrentUser.Profile!.UserId);

        await profile.OnSignOutClicked();

        Assert.True(Find<SignInView>(window).IsEffectivelyVisible);
        Assert.False(services.StateManager.UserState.IsAuthenticated);
        Assert.Empty(services.StateManager.ServerState.Nodes);
    }

    [AvaloniaFact]
    public async Task Minimize_dialog_confirm_minimizes_to_the_tray()
    {
        var (services, window, _) = await StartAsync();
        var dialog = new MinimizeDialogView(services.WindowState);
        _ = DialogHost.Show(dialog, WindowDialogControl.MainDialogIdentifier);

        dialog.OnConfirmClick(null, new Avalonia.Interactivity.RoutedEventArgs());

        Assert.True(services.WindowState.IsMinimizedToTray);
        Assert.False(window.IsVisible);
        Assert.False(DialogHost.Find(WindowDialogControl.MainDialogIdentifier)!.IsOpen);
    }

    [AvaloniaFact]
    public async Task Closing_the_window_asks_first_and_the_update_dialog_downloads_the_new_version()
    {
        var (services, window, _) = await StartAsync();
        window.Close();
        Assert.IsType<ExitDialogView>(DialogHost.Find(WindowDialogControl.MainDialogIdentifier)!.CurrentContent);

        services.StateManager.AppState.Version = "0.9.0";
        var versionInfo = await services.AppManager.CheckForVersionUpdate(TestCore.AppId);
        var viewModel = (UpdateVersionDialogViewModel)new UpdateVersionDialogView(versionInfo).DataContext!;
        await viewModel.OnDownloadUpdateAsync();

        Assert.Equal(Path.Combine(TestHome.Path, "Downloads", "IxmeZa-Setup.zip"), viewModel.DownloadedFile);
        Assert.Equal(4 * 1024 * 1024, new FileInfo(viewModel.DownloadedFile!).Length);
    }
}
