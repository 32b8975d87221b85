/*
 * Holds the tray flag; RaiseAndSetIfChanged notifies subscribers such as the main window only when
 * the value really changes.
 */
using ReactiveUI;

namespace IxmeZa.Desktop.States;

public sealed class WindowState : ReactiveObject, IWindowState
{
    private bool _isMinimizedToTray;

    public bool IsMinimizedToTray
    {
        get => _isMinimizedToTray;
        set => this.RaiseAndSetIfChanged(ref _isMinimizedToTray, value);
    }
}
