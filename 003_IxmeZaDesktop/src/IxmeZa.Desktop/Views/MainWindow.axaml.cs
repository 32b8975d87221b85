/*
 * Builds the main window around its view model and wires its dialogs and tray behaviour. Every
 * close is cancelled in favour of the exit dialog. The shared tray flag hides or shows the window.
 * When the window opens, the version check runs and an update dialog appears if a newer version
 * exists.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using DialogHostAvalonia;
using IxmeZa.Desktop.Controls.Dialogs;
using IxmeZa.Desktop.ViewModels;
using IxmeZa.Desktop.Views.Dialogs;
using ReactiveUI;

namespace IxmeZa.Desktop.Views;

public partial class MainWindow : Window
{
    private readonly AppServices _services;

    public MainWindow(AppServices services)
    {
        _services = services;
        InitializeComponent();
        var viewModel = new MainWindowViewModel(services);
        DataContext = viewModel;

        // closing asks first; minimized to the tray, the window hides until the tray icon brings it back
        Closing += (_, e) =>
        {
            // Cancelling every close request means the window only goes away through what the exit
            // dialog does.
            e.Cancel = true;
            DialogHost.Show(new ExitDialogView(services.WindowState), WindowDialogControl.MainDialogIdentifier);
        };
        // The subscription emits the current value immediately; the IsLoaded check keeps an
        // initial false from showing the window before it is loaded.
        services.WindowState.WhenAnyValue(state => state.IsMinimizedToTray).Subscribe(minimized =>
        {
            if (minimized)
            {
                Hide();
            }
            else if (IsLoaded)
            {
                Show();
                Activate();
            }
        });
        Opened += async (_, _) =>
        {
            var versionInfo = await viewModel.LoadAsync();
            if (versionInfo.HasUpdate)
            {
                // The dialog is not awaited, so the handler finishes while the dialog stays open.
                _ = DialogHost.Show(new UpdateVersionDialogView(versionInfo), WindowDialogControl.MainDialogIdentifier);
            }
        };
    }

    /// <summary>
    /// The minimize dialog receives the shared window state, which it uses to set the tray flag
    /// observed above.
    /// </summary>
    private void OnMinimizeToTrayClicked(object? sender, RoutedEventArgs e) =>
        DialogHost.Show(new MinimizeDialogView(_services.WindowState), WindowDialogControl.MainDialogIdentifier);
}
