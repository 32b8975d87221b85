/*
 * Shows an update dialog whose view model holds the version, download URL and force flag;
 * confirming starts the view model's download on the UI thread.
 */
using Avalonia.Interactivity;
using IxmeZa.Core.Models.Data;
using IxmeZa.Desktop.ViewModels.Dialogs;
using System.Threading.Tasks;

namespace IxmeZa.Desktop.Views.Dialogs;

public partial class UpdateVersionDialogView : Controls.Dialogs.WindowDialogControl
{
    /// <summary>
    /// A null info gives a null version, an empty URL and no forced update.
    /// </summary>
    public UpdateVersionDialogView( AppVersionInfo info)
        :this(info?.NewVersion, info?.DownloadUrl ?? string.Empty, info?.ShouldForceUpdate??false)
    {
    }
    public UpdateVersionDialogView(string version, string downloadUrl, bool forceUpdate)
    {
        InitializeComponent();
        DataContext = new UpdateVersionDialogViewModel(version, downloadUrl, forceUpdate);
    }

    public override void OnConfirmClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is not UpdateVersionDialogViewModel viewModel) return;
        // The handler returns without awaiting, so the download finishes after the click
        // completes.
        Task.Run(()=>{
            Avalonia.Threading.Dispatcher.UIThread.Post(async () => { await viewModel.OnDownloadUpdateAsync(); });
        });
    }
}
