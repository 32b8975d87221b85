using System.Runtime.CompilerServices;

namespace IxmeZa.Tests;

/// <summary>
///     Keeps gui.db, the config folder and the binary folders of every test in a temporary home.
/// </summary>
internal static class TestHome
{
    public static string Path { get; } = Directory.CreateTempSubdirectory("ixmeza-tests").FullName;

    [ModuleInitializer]
    internal static void Init()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path);
        Environment.SetEnvironmentVariable("HOME", Path);
    }
}
