/*
 * Code-behind that only loads its markup and holds no state or handlers.
 */
using Avalonia.Controls;

namespace IxmeZa.Desktop.Views.Pages.Settings;

public partial class RoutingView : UserControl
{
    public RoutingView()
    {
        InitializeComponent();
    }
}
