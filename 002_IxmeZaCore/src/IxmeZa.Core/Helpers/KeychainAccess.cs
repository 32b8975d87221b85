using IxmeZa.Core.Managers;

namespace IxmeZa.Core.Helpers
{
    /// <summary>
    ///     Generic passwords of the macOS keychain, through the `security` command.
    /// </summary>
    public class KeychainAccess
    {
        public string FindGenericPassword(string service, string account) =>
            Security("find-generic-password", "-s", service, "-a", account, "-w").Trim();

        public void AddOrUpdateGenericPassword(string service, string account, string password) =>
            Security("add-generic-password", "-U", "-s", service, "-a", account, "-w", password);

        public void DeleteGenericPassword(string service, string account) =>
            Security("delete-generic-password", "-s", service, "-a", account);

        private static string Security(params string[] arguments) =>
            ProcessManager.GetCliWrapOutput("security", arguments).GetAwaiter().GetResult();
    }
}
