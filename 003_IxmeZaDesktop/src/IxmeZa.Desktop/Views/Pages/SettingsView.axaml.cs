/*
 * Code-behind for the settings page, which only loads its XAML.
 */
using Avalonia.Controls;

namespace IxmeZa.Desktop.Views.Pages;

public partial class SettingsView : UserControl
{
    public SettingsView()
    {
        InitializeComponent();
    }
}
