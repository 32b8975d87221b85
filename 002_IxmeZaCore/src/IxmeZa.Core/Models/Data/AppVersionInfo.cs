/*
 * Compares the running version with the latest one the server reports, and exposes whether an
 * update exists and whether it is forced.
 */
using IxmeZa.Core.Models.Response;

namespace IxmeZa.Core.Models.Data
{
    public class AppVersionInfo
    {
        public AppVersionInfo(string currentVersion, string newVersion, string downloadUrl, bool shouldForceUpdate = false)
        {
            CurrentVersion = currentVersion;
            NewVersion = newVersion;
            DownloadUrl = downloadUrl;
            ShouldForceUpdate = shouldForceUpdate;
        }

        /// <summary>
        /// Built from the server's UpdateVersionInfo; a null latest throws when its members are
        /// read.
        /// </summary>
        public AppVersionInfo(string currentVersion, UpdateVersionInfo latest)
            : this(currentVersion, latest.Version, latest.DownloadUrl, latest.ForceUpdate)
        {
        }

        public string CurrentVersion { get; }
        public string NewVersion { get; }
        public string DownloadUrl { get; }
        public bool ShouldForceUpdate { get; }

        /// <summary>
        /// Both strings must parse as System.Version, or HasUpdate is false. For example, 1.2.10
        /// against 1.2.9 is an update, because parts compare as numbers. 1.3.0-beta does not parse,
        /// so it reports no update.
        /// </summary>
        public bool HasUpdate => Version.TryParse(NewVersion, out var latest)
                                 && Version.TryParse(CurrentVersion, out var current)
                                 && latest > current;

        /// <summary>
        /// An unparsable version therefore counts as up to date, whatever ShouldForceUpdate says.
        /// </summary>
        public bool IsUpToDate => !HasUpdate;
    }
}
