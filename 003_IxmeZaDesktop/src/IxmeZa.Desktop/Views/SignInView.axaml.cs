/*
 * Code-behind for the sign-in view, which only loads its XAML.
 */
using Avalonia.Controls;

namespace IxmeZa.Desktop.Views;

public partial class SignInView : UserControl
{
    public SignInView()
    {
        InitializeComponent();
    }
}
