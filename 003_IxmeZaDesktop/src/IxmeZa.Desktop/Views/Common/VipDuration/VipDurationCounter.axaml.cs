/*
 * Code-behind for an Avalonia user control whose constructor loads its XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace IxmeZa.Desktop.Views.Common.VipDuration;

public partial class VipDurationCounter : UserControl
{
    public VipDurationCounter()
    {
        InitializeComponent();
    }
}
