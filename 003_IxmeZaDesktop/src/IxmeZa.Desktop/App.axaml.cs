/*
 * Starts the Avalonia app. It loads the XAML and the header image, then, on a desktop lifetime,
 * sets up daily rolling file logs and builds the services from appsettings.json. It then shows the
 * main window and ties a tray icon to the window state.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using IxmeZa.Core.Constants;
using IxmeZa.Core.Options;
using IxmeZa.Desktop.Views;
using ReactiveUI;
using Serilog;

namespace IxmeZa.Desktop;

public partial class App : Application
{
    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
        // an image brush takes a bitmap, not a drawing
        Resources["PageHeaderImage"] = new Bitmap(AssetLoader.Open(new Uri("avares://IxmeZa.Desktop/Assets/Images/page-header.png")));
    }

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            // Logging is set up before AppServices is built, so anything logged while the services
            // start reaches the file; Serilog adds the date to the ixmeza- file name.
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Debug()
                .WriteTo.File(Path.Combine(CoreConstants.Folder.GetLogPath(), "ixmeza-.log"), rollingInterval: RollingInterval.Day)
                .CreateLogger();

            // File.ReadAllText throws if appsettings.json is missing from the base directory.
            var services = new AppServices(AppSettings.Load(Path.Combine(AppContext.BaseDirectory, "appsettings.json")));
            // Start runs before the window is constructed, so settings and the stored user are
            // loaded first.
            services.Start();
            desktop.MainWindow = new MainWindow(services);

            // the tray icon brings the window back while it is minimized to the tray
            var trayIcon = new TrayIcon
            {
                Icon = new WindowIcon(AssetLoader.Open(new Uri("avares://IxmeZa.Desktop/Assets/Icons/tray.png"))),
                ToolTipText = "IxmeZa",
                IsVisible = false
            };
            trayIcon.Clicked += (_, _) => services.WindowState.IsMinimizedToTray = false;
            // WhenAnyValue emits the current value first, so the icon starts in step with the
            // state and then follows each change.
            services.WindowState.WhenAnyValue(state => state.IsMinimizedToTray).Subscribe(minimized => trayIcon.IsVisible = minimized);
            TrayIcon.SetIcons(this, [trayIcon]);
        }

        base.OnFrameworkInitializationCompleted();
    }
}
