using Serilog;

namespace IxmeZa.Core.Helpers
{
    /// <summary>
    ///     Writes to the Serilog logger with the name of the method that logs.
    /// </summary>
    public static class LogHelper
    {
        public static void Debug(this string message, string source) => Log.Debug("[{Source}] {Message}", source, message);

        public static void Information(this string message, string source) => Log.Information("[{Source}] {Message}", source, message);

        public static void Error(this string message, string source) => Log.Error("[{Source}] {Message}", source, message);
    }
}
