/*
 * Forwards the profile view's copy click to its ProfileViewModel, handing it the hosting Window.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using IxmeZa.Desktop.ViewModels;
using System;
using Avalonia.Threading;

namespace IxmeZa.Desktop.Views
{
    public partial class ProfileView : UserControl
    {
        public ProfileView()
        {
            InitializeComponent();
        }

        public void OnCopyUserIdentifierClicked(object sender, RoutedEventArgs e)
        {
            var topLevel = this.GetVisualRoot();
            // Clicks are ignored unless the control's visual root is a Window.
            if (topLevel is not Window window) return;

            // Also ignored when DataContext is not a ProfileViewModel.
            if (DataContext is ProfileViewModel vm)
            {
                // Kick off async work without awaiting to keep handler sync
                Dispatcher.UIThread.Post(async () => {
                    // Because the lambda runs as async void, exceptions from this await reach the
                    // dispatcher rather than the click handler.
                    await vm.OnCopyClicked(window);
                });
            }
        }
    }
}
