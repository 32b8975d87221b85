/*
 * Confirming the minimize dialog marks the shared window state as minimized to tray, then closes
 * the dialog; unlike the exit dialog, the process keeps running.
 */
using IxmeZa.Desktop.Controls.Dialogs;
using IxmeZa.Desktop.States;
using Avalonia.Interactivity;
using DialogHostAvalonia;
using System;

namespace IxmeZa.Desktop.Views.Dialogs;

public partial class MinimizeDialogView : WindowDialogControl
{
    private readonly IWindowState _windowState;

    public MinimizeDialogView(IWindowState windowState)
    {
        _windowState = windowState ?? throw new ArgumentNullException(nameof(windowState));
        InitializeComponent();
    }

    public override void OnConfirmClick(object? sender, RoutedEventArgs e)
    {
        _windowState.IsMinimizedToTray = true;
        // The flag is set first, so it already reads true when the host matching DialogIdentifier
        // closes.
        DialogHost.Close(DialogIdentifier);
    }
}
