using IxmeZa.Core.Managers;

namespace IxmeZa.Core.Helpers
{
    /// <summary>
    ///     Generic passwords of the macOS keychain, through the `security` command.
    /// </summary>
    public class KeychainAccess
    {
        /// <summary>
        /// -w prints only the password, and Trim drops the trailing newline. A missing item gives
        /// empty output rather than an exception, since exit codes are not checked.
        /// </summary>
        public string FindGenericPassword(string service, string account) =>
            Security("find-generic-password", "-s", service, "-a", account, "-w").Trim();

        // the password goes in on standard input (`security -i`), not on the command line that other users can read
        public void AddOrUpdateGenericPassword(string service, string account, string password) =>
            ProcessManager.GetCliWrapOutput("security", ["-i"], $"add-generic-password -U -s {Quote(service)} -a {Quote(account)} -w {Quote(password)}\n")
                .GetAwaiter().GetResult();

        /// <summary>
        /// Deleting an item that does not exist is not reported, because the exit code is ignored.
        /// </summary>
        public void DeleteGenericPassword(string service, string account) =>
            Security("delete-generic-password", "-s", service, "-a", account);

        private static string Security(params string[] arguments) =>
            ProcessManager.GetCliWrapOutput("security", arguments).GetAwaiter().GetResult();

        /// <summary>
        /// Backslashes are escaped before quotes, so added backslashes are not escaped twice; for
        /// example, a"b becomes "a\"b".
        /// </summary>
        private static string Quote(string value) => "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }
}
