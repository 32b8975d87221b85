/*
 * Starts a short-lived process under the desktop's name and an Xray process, then runs the
 * Watcher. The test checks that the Watcher returns only after the desktop has exited and that it
 * stopped the core.
 */
using System.Diagnostics;
using IxmeZa.Core.Managers;

namespace IxmeZa.Tests;

public class WatcherTests
{
    [Fact]
    public void Watcher_stops_the_proxy_core_once_the_desktop_ends()
    {
        // a short-lived process named as the desktop is
        var desktop = Path.Combine(Directory.CreateTempSubdirectory().FullName, "IxmeZa.Desktop");
        // Copying /bin/sleep ties this test to systems that have it.
        File.Copy("/bin/sleep", desktop);
        // The argument 2 makes the desktop process exit after two seconds.
        using var desktopProcess = Process.Start(desktop, "2");
        var processManager = new ProcessManager();
        var coreId = processManager.StartXrayProcessWithJson("""{"inbounds":[]}""")!.Value;
        Assert.True(processManager.IsProcessRunning(coreId));

        new IxmeZa.Watcher.Watcher().Execute();

        Assert.True(desktopProcess.HasExited);
        Assert.False(processManager.IsProcessRunning(coreId));
    }
}
