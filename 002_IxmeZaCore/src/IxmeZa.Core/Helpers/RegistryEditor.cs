using Microsoft.Win32;

namespace IxmeZa.Core.Helpers
{
    /// <summary>
    ///     Values under HKEY_CURRENT_USER; where there is no Windows registry, reads give the default and writes do nothing.
    /// </summary>
    public class RegistryEditor : IRegistryEditor
    {
        public string ReadRegistryValue(string path, string key, string defaultValue)
        {
            if (!OperatingSystem.IsWindows())
            {
                return defaultValue;
            }

            using var registryKey = Registry.CurrentUser.OpenSubKey(path);
            return registryKey?.GetValue(key)?.ToString() ?? defaultValue;
        }

        public void WriteRegistryValue(string path, string key, object value)
        {
            if (!OperatingSystem.IsWindows())
            {
                return;
            }

            using var registryKey = Registry.CurrentUser.CreateSubKey(path);
            registryKey.SetValue(key, value);
        }
    }
}
