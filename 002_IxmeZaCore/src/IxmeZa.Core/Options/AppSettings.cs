using System.Text.Json;

namespace IxmeZa.Core.Options
{
    /// <summary>
    ///     The app's settings, as an appsettings.json shipped with the program holds them.
    /// </summary>
    public class AppSettings : IAppSettings
    {
        public string AppId { get; set; }
        public int SourceId { get; set; }
        public string RsaPublicKey { get; set; }

        public static AppSettings Load(string path) => JsonSerializer.Deserialize<AppSettings>(File.ReadAllText(path))!;
    }
}
