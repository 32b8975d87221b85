using System.Runtime.CompilerServices;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxmeZa.Tests;

/// <summary>
///     Keeps gui.db, the config folder of every test in a temporary home.
/// </summary>
internal static class TestHome
{
    public static string Path { get; } = Directory.CreateTempSubdirectory("ixmeza-tests").FullName;

    /// <summary>
    /// Runs before any test, so the paths below are set before the core looks for its files.
    /// </summary>
    [ModuleInitializer]
    internal static void Init()
    {
        // Both variables point at the temp home, so no test writes into the real user's config.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path);
        Environment.SetEnvironmentVariable("HOME", Path);
        // bin/Zalvavia (the proxy-core stand-in) lies beside the tests
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
    }
}
