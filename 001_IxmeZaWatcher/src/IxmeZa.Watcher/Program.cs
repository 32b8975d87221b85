/*
 * Watches for a process named IxmeZa.Desktop and, once it has started and then exited, calls
 * ProcessManager.KillXrayProcess and WindowProxySetting.DisableProxy. Main runs that watch loop
 * directly in an interactive session, or hands WatcherService to the Windows service host, which
 * runs the same loop on a BackgroundWorker thread. On a non-interactive, non-Windows host Main
 * returns without doing anything.
 */
using System.Diagnostics;
using System.Runtime.Versioning;
using System.ServiceProcess;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Proxies;

namespace IxmeZa.Watcher;

public class Program
{
    public static void Main(string[] args)
    {
        var interactive = Environment.UserInteractive;

        if (interactive)
        {
            var watcher = new Watcher();
            watcher.Execute();
        }
        else if (OperatingSystem.IsWindows())
        {
            ServiceBase.Run(new WatcherService());
        }
    }
}

public class Watcher
{
    public void Execute()
    {
        // wait for the desktop process to start
        Process[] processes;
        Process? process;
        // Polls once a second, and the delay comes before the first lookup, so detection takes at
        // least one second even if the process is already running.
        do
        {
            Console.WriteLine("Process has not started");
            Task.Delay(1000).Wait();
            processes = Process.GetProcessesByName("IxmeZa.Desktop");
        } while (processes.Length == 0);

        Console.WriteLine("Process started");
        // If several processes share the name, only the first one returned is tracked.
        process = processes[0];

        // wait till the process is killed
        while (!process.HasExited)
        {
            Console.WriteLine("Process is still running");
            Task.Delay(1000).Wait();
        }

        // remove the proxy setting because the VPN has been closed
        new ProcessManager().KillXrayProcess();
        new WindowProxySetting(new RegistryEditor()).DisableProxy();

        Console.WriteLine("Killed zalvavia-service process");
    }
}


[SupportedOSPlatform("windows")]
public class WatcherService : ServiceBase
{
    private System.ComponentModel.BackgroundWorker? _backgroundWorker;

    protected override void OnStart(string[] args)
    {
        EventLog.WriteEntry("IxmeZa.Watcher has entered OnStart");
        base.OnStart(args);
        // A repeated start while the worker is still busy does not start a second watch loop.
        if (_backgroundWorker is { IsBusy: true })
        {
            EventLog.WriteEntry("IxmeZa.Watcher is already running");
            return;
        }

        _backgroundWorker = new System.ComponentModel.BackgroundWorker();
        _backgroundWorker.DoWork += (_, _) =>
        {
            var watcher = new Watcher();
            watcher.Execute();
        };
        _backgroundWorker.WorkerSupportsCancellation = true;
        _backgroundWorker.WorkerReportsProgress = false;
        _backgroundWorker.RunWorkerAsync();

        EventLog.WriteEntry("IxmeZa.Watcher has started");
    }

    protected override void OnStop()
    {
        base.OnStop();
        // Once the desktop process has closed, the worker has finished and is no longer busy, so
        // stopping just returns.
        if (_backgroundWorker is not { IsBusy: true })
        {
            return;
        }

        EventLog.WriteEntry("IxmeZa.Watcher is stopping..");
        _backgroundWorker.CancelAsync();
        EventLog.WriteEntry("IxmeZa.Watcher has stopped");
        _backgroundWorker = null;
    }
}
