/*
 * Launches and stops the proxy core and watcher processes, and keeps the ids of the connection
 * core and the latency-test core in two settable properties; the id-based KillProcess clears them
 * again. StartProcess resolves a relative name against the binary folder and passes the arguments
 * one by one. When a post-process action is given, it redirects standard input so the action can
 * write the JSON config and close the stream. Killing works by name (every process of that name,
 * or sudo pkill off Windows) or by id. GetCliWrapOutput runs a command to completion and returns
 * its standard output without failing on a non-zero exit code.
 */
using System.Diagnostics;
using CliWrap;
using CliWrap.Buffered;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.States;
using static IxmeZa.Core.Constants.CoreConstants;

namespace IxmeZa.Core.Managers
{
    /// <summary>
    ///     Starts and stops the proxy core ("vpn-service", "tun-service" for TUN mode) and the watcher.
    /// </summary>
    public sealed class ProcessManager : IProcessManager
    {
        /// <summary>
        /// The watcher binary has the .exe suffix only on Windows.
        /// </summary>
        private static string WatcherExe => OperatingSystem.IsWindows() ? "IxmeZa.Watcher.exe" : "IxmeZa.Watcher";

        public int? ConnectionProcessId { get; set; }
        public int? DelayProcessId { get; set; }

        public int? StartWatcherProcess() => StartProcess(Path.Combine(Folder.GetWatcherPath(), WatcherExe), []);

        /// <summary>
        /// The working directory is the config folder, the same folder where
        /// ServerManager.GenerateConfig writes config.json.
        /// </summary>
        public int? StartXrayProcess(string configFile = "config.json") =>
            StartProcess(ExternalApp.ProxyConnectorExe, ["run", "-c", configFile], Folder.GetConfigPath());

        /// <summary>
        /// The config never touches disk: the core reads it from standard input, which WriteConfig
        /// fills and closes right after the start.
        /// </summary>
        public int? StartXrayProcessWithJson(string json) =>
            StartProcess(ExternalApp.ProxyConnectorExe, ["run", "-c", "stdin:"], null, process => WriteConfig(process, json));

        /// <summary>
        /// TUN mode starts the separate TUN core binary, with the same piped-config pattern.
        /// </summary>
        public int? StartTunProcessWithJson(string json) =>
            StartProcess(ExternalApp.ProxyConnectorTunExe, ["run", "-c", "stdin"], null, process => WriteConfig(process, json));

        /// <summary>
        ///     Starts a program, by its path or by its name in the Zalvavia binary folder; a post-process action gets its standard input.
        /// </summary>
        public int? StartProcess(string processName, string[] arguments, string? configDir = null, Action<Process>? postProcess = null)
        {
            // A rooted path is used as it is, while a bare name such as "vpn-service" becomes the
            // binary folder joined with "vpn-service".
            var fileName = Path.IsPathRooted(processName) ? processName : Path.Combine(Folder.GetZalvaviaBinaryPath(), processName);
            // UseShellExecute must be false for stream redirection and ArgumentList; without a
            // configDir the program runs in its own folder.
            var startInfo = new ProcessStartInfo(fileName)
            {
                WorkingDirectory = configDir ?? Path.GetDirectoryName(fileName)!,
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardInput = postProcess != null
            };
            // ArgumentList quotes each element separately, so a path with spaces stays one
            // argument.
            foreach (var argument in arguments)
            {
                startInfo.ArgumentList.Add(argument);
            }

            try
            {
                // Disposing the Process object only releases the local handle; the child keeps
                // running and only its id is returned.
                using var process = Process.Start(startInfo);
                if (process is null)
                {
                    return null;
                }
                // Runs synchronously before the id is returned, so the config is fully written
                // before the caller starts polling the port.
                postProcess?.Invoke(process);
                return process.Id;
            }
            catch (Exception e)
            {
                $"{fileName}: {e.Message}".Error(nameof(StartProcess));
                // Start failures such as a missing file are logged and reported as null, the same
                // as Process.Start returning null.
                return null;
            }
        }

        public void KillProxyProcess()
        {
            if (ConnectionProcessId.HasValue)
            {
                KillProcess(ConnectionProcessId.Value, null);
            }
        }

        /// <summary>
        ///     Kills every proxy core process, whoever started it.
        /// </summary>
        public void KillXrayProcess()
        {
            // Names drop the extension, as GetProcessesByName expects; the plain core never goes
            // through sudo, while the TUN core does when TUN mode is on.
            KillProcess(Path.GetFileNameWithoutExtension(ExternalApp.ProxyConnectorExe), false);
            KillProcess(Path.GetFileNameWithoutExtension(ExternalApp.ProxyConnectorTunExe), AppState.IsTunEnabled);
        }

        public void KillProcess(string processName, bool isSudo)
        {
            if (isSudo && !OperatingSystem.IsWindows())
            {
                // pkill -x matches the exact process name; its output and exit code are ignored.
                GetCliWrapOutput("sudo", ["pkill", "-x", processName]).GetAwaiter().GetResult();
                return;
            }

            foreach (var process in Process.GetProcessesByName(processName))
            {
                Kill(process);
            }
        }

        public void KillProcess(int processId, string appid, bool isTestSpeed = false)
        {
            try
            {
                // GetProcessById throws ArgumentException when no process has this id; the id slot
                // below is cleared anyway.
                Kill(Process.GetProcessById(processId));
            }
            catch (ArgumentException)
            {
                // already gone
            }

            // Which slot is cleared depends only on isTestSpeed, not on which id was passed, and
            // it happens even when Kill only logged a failure.
            if (isTestSpeed)
            {
                DelayProcessId = null;
            }
            else
            {
                ConnectionProcessId = null;
            }
        }

        public bool IsProcessRunning(int processId)
        {
            try
            {
                return !Process.GetProcessById(processId).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// With validation off, a non-zero exit code does not throw; standard error is dropped and
        /// the default empty input pipes an empty string.
        /// </summary>
        public static async Task<string> GetCliWrapOutput(string target, string[] arguments, string standardInput = "")
        {
            var result = await Cli.Wrap(target)
                .WithArguments(arguments)
                .WithStandardInputPipe(PipeSource.FromString(standardInput))
                .WithValidation(CommandResultValidation.None)
                .ExecuteBufferedAsync();
            return result.StandardOutput;
        }

        private static void WriteConfig(Process process, string json)
        {
            process.StandardInput.Write(json);
            // Closing standard input marks the end of the config for the core.
            process.StandardInput.Close();
        }

        private static void Kill(Process process)
        {
            try
            {
                // Kills the whole process tree and waits at most five seconds; errors are logged,
                // not thrown.
                process.Kill(true);
                process.WaitForExit(5000);
            }
            catch (Exception e)
            {
                e.Message.Error(nameof(Kill));
            }
        }
    }
}
