/*
 * Observable flag, shared across the app, for whether the main window is minimized to the tray.
 */
using System.ComponentModel;

namespace IxmeZa.Desktop.States;

public interface IWindowState : INotifyPropertyChanged
{
    bool IsMinimizedToTray { get; set; }
}
