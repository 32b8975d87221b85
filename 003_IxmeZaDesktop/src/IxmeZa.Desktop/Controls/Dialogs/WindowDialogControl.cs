using Avalonia.Controls;
using Avalonia.Interactivity;
using DialogHostAvalonia;

namespace IxmeZa.Desktop.Controls.Dialogs;

/// <summary>
///     A dialog shown in the main window's DialogHost: confirm does the dialog's work, cancel closes it.
/// </summary>
public class WindowDialogControl : UserControl
{
    public const string MainDialogIdentifier = "MainDialogHost";

    public string DialogIdentifier { get; set; } = MainDialogIdentifier;

    public virtual void OnConfirmClick(object? sender, RoutedEventArgs e) => DialogHost.Close(DialogIdentifier);

    public void OnCancelClick(object? sender, RoutedEventArgs e) => DialogHost.Close(DialogIdentifier);
}
