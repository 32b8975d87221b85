using System;
using System.Reactive.Linq;
using Avalonia.Controls;
using IxmeZa.Desktop.ViewModels;
using Avalonia;
using ReactiveUI;

namespace IxmeZa.Desktop.Views;

public partial class ServerView : UserControl
{
    public ServerView()
    {
        InitializeComponent();
        DetachedFromVisualTree += OnDetachedFromVisualTree;

        // Subscribe to the ServerState.IsRefreshing while also disabling the
        // refresh button when ServerState.IsRefreshing is set to true
        this.WhenAnyValue(v => v.DataContext)
            .Subscribe(context =>
            {
                // Ensure that we're able to cast to ServerViewModel
                if (context is not ServerViewModel viewModel)
                    return;

                // Subscribe to IsRefreshing property update events
                viewModel.WhenAnyValue(vm => vm.StateManager.ServerState.IsRefreshing)
                    .Subscribe(isRefreshing =>
                    {
                        switch (isRefreshing)
                        {
                            // Disable button and start the spinning animation
                            case true:
                                RefreshIcon.Classes.Add("animate-spin");
                                RefreshButton.IsEnabled = false;
                                break;
                            // Enable button and stop the spinning animation
                            default:
                                RefreshIcon.Classes.Remove("animate-spin");
                                RefreshButton.IsEnabled = true;
                                break;
                        }
                    });
            });
    }

    private void OnDetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
    {
        (DataContext as ServerViewModel)?.CleanUp();
    }
}
