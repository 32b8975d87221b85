/*
 * Holds process-wide application facts: the entry assembly's version, run environment, update
 * flag, OS information and a device identifier. DeviceId resolves lazily on first read and caches
 * the result in a static field, so every instance shares one value. Windows reads the registry
 * machine GUID and falls back further if it is empty, macOS parses ioreg output, and anything else
 * gets a random GUID. IsLatestVersion raises PropertyChanged so bound views refresh when its value
 * is set.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading.Tasks;
using IxmeZa.Core.Constants;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Models.Entities;
using Microsoft.Win32;
using Serilog;
using static IxmeZa.Core.Constants.CoreConstants;

namespace IxmeZa.Core.States;

public sealed partial class AppState:INotifyPropertyChanged, IAppState
{

    private bool _isLatestVersion;
    /// <summary>
    /// Static, so the identifier is computed once per process and shared by all instances; a random
    /// fallback therefore stays stable only until the process exits.
    /// </summary>
    private static string _deviceId;
    public bool IsAdministrator { get; set; }
    public static bool IsTunEnabled { get; set; }

    public string Version { get; set;} = GetAppVersion();

    private static string GetAppVersion()
    {
        // No entry assembly or no version yields "Unknown" instead of throwing.
        var version = Assembly.GetEntryAssembly()?.GetName().Version;
        if (version == null)
        {
            return "Unknown";
        }

        return version.Revision != 0
            ? $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}"
            : $"{version.Major}.{version.Minor}.{version.Build}";
    }

    public CoreConstants.EnvironmentTypeEnum Environment { get; set; } = CoreConstants.EnvironmentTypeEnum.Production;

    public bool IsLatestVersion
    {
        get => _isLatestVersion;
        set
        {
            _isLatestVersion = value;
            OnPropertyChanged();
        }
    }

    public OperatingSystem OperatingSystem
    {
        get { return System.Environment.OSVersion; }
    }

    public string DeviceId
    {
        get
        {
            if (!string.IsNullOrEmpty(_deviceId))
            {
                return _deviceId;
            }

            // The Windows result is cached without an emptiness check, while the macOS branch
            // caches only a non-empty result and otherwise falls through to a random GUID.
            if (OperatingSystem.IsWindows())
            {
                _deviceId = GetDeviceId();
                return _deviceId;
            }

            if (OperatingSystem.IsMacOS())
            {
                var deviceId = GetMacOsDeviceId();
                if (!string.IsNullOrEmpty(deviceId))
                {
                    _deviceId = deviceId;
                    return _deviceId;
                }
            }

            _deviceId = Guid.NewGuid().ToString();
            return _deviceId;
        }
    }

    private static string GetMacOsDeviceId()
    {
        try
        {
            // Blocks the caller until ioreg finishes, because the property getter is synchronous;
            // any failure is logged and yields an empty string.
            var output = Task.Run(() => ProcessManager.GetCliWrapOutput("ioreg", ["-rd1", "-c", "IOPlatformExpertDevice"])).GetAwaiter().GetResult();

            if (string.IsNullOrEmpty(output))
            {
                return string.Empty;
            }

            foreach (var line in output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line.Contains("IOPlatformUUID"))
                {
                    // Expects a line such as "IOPlatformUUID" = "X": splitting on '=' gives two
                    // parts, and trimming spaces and then quotes leaves X.
                    var parts = line.Split('=');
                    if (parts.Length == 2)
                    {
                        return parts[1].Trim().Trim('"');
                    }
                }
            }
        }
        catch (Exception ex)
        {
            LogHelper.Error($"Error getting macOS device ID: {ex.Message}", nameof(GetMacOsDeviceId));
        }

        return string.Empty;
    }



    public string GetVersionString(string appName)
    {
        return appName + " v" + Version;

    }

    public void Reset()
    {
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        if (Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
    public static string GetDeviceId()
    {
        // Takes the first non-empty source in this order: the registry machine GUID, then
        // GetBiosId, then a new random GUID.
        var deviceId = GetMachineUid();

        if (string.IsNullOrEmpty(deviceId))
            deviceId = GetBiosId();

        if (string.IsNullOrEmpty(deviceId))
            deviceId = GetDeviceUuid();

        return deviceId;
    }

    private static string GetMachineUid()
    {
        try
        {
            // A missing key or value, or any exception such as denied access, returns empty so the
            // next fallback runs.
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
            {
                var machineGuid = key?.GetValue("MachineGuid")?.ToString();
                return machineGuid ?? string.Empty;
            }
        }
        catch
        {
            return string.Empty;
        }
    }


    private static string GetDeviceUuid()
    {
        return Guid.NewGuid().ToString();
    }
}
