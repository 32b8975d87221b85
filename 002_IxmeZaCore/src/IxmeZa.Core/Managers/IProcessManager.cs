/*
 * Starts and stops helper processes. Start methods return nullable process ids, and
 * ConnectionProcessId and DelayProcessId keep ids between calls. Processes can be killed by name
 * or by id; StartXrayProcess uses config.json unless given another file.
 */
using System.Diagnostics;

namespace IxmeZa.Core.Managers
{
    public interface IProcessManager
    {
        int? ConnectionProcessId { get; set; }
        int? DelayProcessId { get; set; }
        public int? StartWatcherProcess();
        int? StartXrayProcess(string configFile = "config.json");
        int? StartXrayProcessWithJson(string json);
        int? StartTunProcessWithJson(string json);
        int? StartProcess(string processName, string[] arguments, string? configDir = null, Action<Process>? postProcess = null);
        void KillProxyProcess();
        void KillProcess(string processName, bool isSudo);
        void KillProcess(int processId, string appid, bool isTestSpeed = false);
        bool IsProcessRunning(int processId);
    }
}
