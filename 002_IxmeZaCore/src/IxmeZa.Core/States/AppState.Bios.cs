/*
 * Reads the BIOS serial number by running wmic and taking the second non-empty trimmed line of its
 * output; any failure gives an empty string.
 */
using IxmeZa.Core.Managers;

namespace IxmeZa.Core.States;

public sealed partial class AppState
{
    /// <summary>
    ///     The BIOS serial number (Windows), or empty.
    /// </summary>
    private static string GetBiosId()
    {
        try
        {
            var output = ProcessManager.GetCliWrapOutput("wmic", ["bios", "get", "serialnumber"]).GetAwaiter().GetResult();
            var lines = output.Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            // The first line is the column header.
            return lines.Length > 1 ? lines[1] : string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }
}
