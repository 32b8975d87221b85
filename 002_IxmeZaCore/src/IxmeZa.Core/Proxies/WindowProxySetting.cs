/*
 * Turns the Windows system proxy on and off by writing the Internet Settings values through the
 * registry editor, then tells WinINet to reread them. EnableProxy writes the server address first,
 * then the bypass list and the enable flag. ResetProxy blanks the server and then disables. A
 * failed refresh returns false, but the registry values written before it stay in place.
 */
using System.Runtime.InteropServices;
using IxmeZa.Core.Helpers;

namespace IxmeZa.Core.Proxies
{
    /// <summary>
    ///     The Windows system proxy: the Internet Settings values in the registry, then a WinINet refresh.
    ///     On another platform every call answers false.
    /// </summary>
    public class WindowProxySetting : IProxySetting
    {
        private const string InternetSettingsPath = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
        /// <summary>
        /// WinINet's settings-changed and refresh options, sent in that order by Refresh.
        /// </summary>
        private const int InternetOptionSettingsChanged = 39;
        private const int InternetOptionRefresh = 37;

        private readonly IRegistryEditor _registryEditor;

        public WindowProxySetting(IRegistryEditor registryEditor)
        {
            _registryEditor = registryEditor ?? throw new ArgumentNullException(nameof(registryEditor));
        }

        /// <summary>
        /// Called with a null handle and no buffer, so these options only notify and pass no data.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);

        public bool EnableProxy(string host, int port)
        {
            if (!SetProxy(host, port))
            {
                return false;
            }

            // Local addresses bypass the proxy; <local> covers host names without a dot.
            _registryEditor.WriteRegistryValue(InternetSettingsPath, "ProxyOverride", "localhost;127.*;<local>");
            // The enable flag is written only after SetProxy has stored the new host and port.
            _registryEditor.WriteRegistryValue(InternetSettingsPath, "ProxyEnable", 1);
            return Refresh();
        }

        /// <summary>
        /// Takes Uri.Host and Uri.Port; a URI without an explicit port gets the scheme's default,
        /// such as 80 for http.
        /// </summary>
        public bool EnableProxy(Uri uri) => EnableProxy(uri.Host, uri.Port);

        public bool DisableProxy()
        {
            if (!OperatingSystem.IsWindows())
            {
                return false;
            }

            _registryEditor.WriteRegistryValue(InternetSettingsPath, "ProxyEnable", 0);
            return Refresh();
        }

        public bool SetProxy(string host, int port)
        {
            if (!OperatingSystem.IsWindows())
            {
                return false;
            }

            _registryEditor.WriteRegistryValue(InternetSettingsPath, "ProxyServer", $"{host}:{port}");
            return true;
        }

        public bool ResetProxy()
        {
            if (!OperatingSystem.IsWindows())
            {
                return false;
            }

            // Blanks the server, then DisableProxy turns the flag off and refreshes.
            _registryEditor.WriteRegistryValue(InternetSettingsPath, "ProxyServer", string.Empty);
            return DisableProxy();
        }

        /// <summary>
        /// If the settings-changed call fails, &amp;&amp; skips the refresh and false is returned.
        /// </summary>
        private static bool Refresh() =>
            InternetSetOption(IntPtr.Zero, InternetOptionSettingsChanged, IntPtr.Zero, 0)
            && InternetSetOption(IntPtr.Zero, InternetOptionRefresh, IntPtr.Zero, 0);
    }
}
