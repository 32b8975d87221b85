/*
 * Confirming the exit dialog clears the shared tray-minimized flag if it is set, then ends the
 * whole process with exit code 0.
 */
using IxmeZa.Desktop.Controls.Dialogs;
using IxmeZa.Desktop.States;
using Avalonia.Interactivity;
using System;

namespace IxmeZa.Desktop.Views.Dialogs;

public partial class ExitDialogView : WindowDialogControl
{
    private readonly IWindowState _windowState;

    public ExitDialogView(IWindowState windowState)
    {
        _windowState = windowState ?? throw new ArgumentNullException(nameof(windowState));
        InitializeComponent();
    }

    public override void OnConfirmClick(object? sender, RoutedEventArgs e)
    {
        if (_windowState.IsMinimizedToTray)
        {
            _windowState.IsMinimizedToTray = false;
        }
        
        // Nothing after this call runs, so the dialog is never closed through DialogHost.
        Environment.Exit(0);
    }
}
