/*
 * Sets up and maintains application-level state. InitApp records whether the process runs
 * elevated, makes sure a Settings row exists in the local database, clears two stored URLs while a
 * marker file is missing, and loads that row into the shared setting state. CheckForVersionUpdate
 * asks the tool service for the newest version and records whether the running one is current.
 * UpdateSettingsAsync writes the setting state back to the first Settings row, and
 * RefreshRoutingFilesAsync downloads eight routing data files in turn. State is shared through the
 * injected IStateManager, and UpdateSettingsAsync depends on a row that InitApp creates.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using IxmeZa.Core.Constants;
using IxmeZa.Core.Data;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Models.Data;
using IxmeZa.Core.Models.Entities;
using IxmeZa.Core.Services;
using IxmeZa.Core.States;
using Serilog;

namespace IxmeZa.Core.Managers
{
    public sealed class AppManager : IAppManager
    {

        /// <summary>
        /// Native effective-user-id call from libc. It is called only on macOS and Linux, where an
        /// effective id of 0 means root.
        /// </summary>
        [DllImport("libc")]
        // ReSharper disable once IdentifierTypo
        // ReSharper disable once InconsistentNaming
        private static extern uint geteuid();

        private readonly DataContext _dataContext;
        private readonly IStateManager _stateManager;
        private readonly IToolService _toolService;

        public AppManager(DataContext dataContext, IStateManager stateManager, IToolService toolService)
        {
            _dataContext = dataContext ?? throw new ArgumentNullException(nameof(dataContext));
            _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
            _toolService = toolService ?? throw new ArgumentNullException(nameof(toolService));
        }

        /// <summary>
        /// Windows checks membership in the built-in Administrators role, and macOS and Linux
        /// compare the effective user id with 0. Any other platform throws
        /// PlatformNotSupportedException, which also propagates out of InitApp.
        /// </summary>
        public bool CheckAdministratorMode()
        {
            if (OperatingSystem.IsWindows())
            {
                using var identity = System.Security.Principal.WindowsIdentity.GetCurrent();
                var principal = new System.Security.Principal.WindowsPrincipal(identity);
                return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
            }
            if (OperatingSystem.IsMacOS() || OperatingSystem.IsLinux())
            {
                return geteuid() == 0;
            }
            throw new PlatformNotSupportedException();
        }

        public void InitApp(string appId)
        {
            _stateManager.AppState.IsAdministrator = CheckAdministratorMode();
            // Runs before the first query, so the Settings table can be read on a fresh database.
            _dataContext.CreateTable<Settings>();
            var guiCheckPath = Path.Combine(CoreConstants.Folder.GetConfigPath(), "gui_check.txt");

            // Only settings[0] is used below; any further rows are read but ignored.
            var settings = _dataContext.Query<Settings>("select * from Settings");
            // On an empty table a default row (global routing, Simplified Chinese) is inserted and
            // also added to the list. This keeps settings[0] valid for the rest of the method.
            if (settings.Count == 0)
            {
                var setting = new Settings()
                {
                    Routing = RoutingEnum.Global,
                    Language = LanguageEnum.zh_Hans
                };
                settings.Add(setting);
                _dataContext.Insert(setting);
            }

            // Only the marker file's existence is checked, not its timestamp content. The URL
            // reset runs while the file is absent, for example on a first start with a new config
            // folder. Once the file is written, later starts keep the stored URLs.
            if (!File.Exists(guiCheckPath))
            {
                settings[0].primaryUrl = null;
                settings[0].productionbaseurls = null;
                _dataContext.Update(settings[0]);
                File.WriteAllText(guiCheckPath, DateTime.Now.ToString());
            }

            // Loads after any insert or reset, so the setting state matches what is now stored.
            _stateManager.SettingState.Load(settings[0]);
        }

        public async Task<AppVersionInfo> CheckForVersionUpdate(string appId)
        {
            // Maps the UI language to a culture code for the server. Any language other than the
            // two listed falls back to zh-CN.
            var currentCulture = _stateManager.SettingState.Language switch
            {
                LanguageEnum.zh_Hans => "zh-CN",
                LanguageEnum.en_US => "en-US",
                _ => "zh-CN"
            };

            const int maxTryCount = 3;
            var latestVersionResult = await _toolService.GetLatestAppVersionAsync(appId, currentCulture, maxTryCount);
            // A failed or empty lookup is treated as no update. The app is marked latest, and both
            // versions in the result equal the running version.
            if (!latestVersionResult.Success || latestVersionResult.Data is null)
            {
                _stateManager.AppState.IsLatestVersion = true;
                return new AppVersionInfo(_stateManager.AppState.Version, _stateManager.AppState.Version, null);
            }

            var newVersionInfo = new AppVersionInfo(_stateManager.AppState.Version, latestVersionResult.Data);
            // IsLatestVersion is the inverse of HasUpdate, which AppVersionInfo derives from the
            // current and latest versions.
            _stateManager.AppState.IsLatestVersion = !newVersionInfo.HasUpdate;
            return newVersionInfo;
        }

        public async Task<bool> UpdateSettingsAsync(ISettingState settingState)
        {
            var settings = await _dataContext.QueryAsync<Settings>("select * from Settings limit 1");
            if (settings.Count == 0)
            {
                // No row exists yet, so nothing is written and false is returned.
                return false;
            }

            var setting = settings[0];
            setting.Load(settingState);
            var result = await _dataContext.UpdateAsync(setting);
            // Success means at least one row was reported as changed.
            return result > 0;
        }

        /// <summary>
        /// Downloads eight files in a fixed order: GeoIp, GeoSite, GeoSiteCN, GeoSitePrivate,
        /// GeoIpCN, GeoIpPrivate, GeoSiteAds, GeoSiteGoogle. Each goes first into a path ending in
        /// .tmp and is then moved over its target, so an interrupted download never replaces an
        /// existing file. The first exception stops the sequence: files already moved stay updated,
        /// the rest keep their old contents, and false is returned.
        /// </summary>
        public async Task<bool> RefreshRoutingFilesAsync()
        {
            using var httpClient = new HttpClient();
            try
            {
                // The token is cancelled after 10000 ms (10 s). It is passed only to
                // GetStreamAsync, so it bounds opening the response stream, not the copy below.
                var downloadStream = await httpClient.GetStreamAsync(CoreConstants.FileData.GeoIp.Url, new CancellationTokenSource(10000).Token);
                // Both streams are disposed at the end of this block, closing the temporary file
                // before File.Move runs on it.
                await using (downloadStream)
                await using (var fs = new FileStream(CoreConstants.FileData.GeoIp.GetFilePath() + ".tmp", FileMode.Create, FileAccess.Write))
                {
                    await downloadStream.CopyToAsync(fs);
                    await fs.FlushAsync();
                }
                // Overwrite is true, so an existing routing file is replaced by the move.
                File.Move(CoreConstants.FileData.GeoIp.GetFilePath() + ".tmp", CoreConstants.FileData.GeoIp.GetFilePath(), true);

                downloadStream = await httpClient.GetStreamAsync(CoreConstants.FileData.GeoSite.Url, new CancellationTokenSource(10000).Token);
                await using (downloadStream)
                await using (var fs = new FileStream(CoreConstants.FileData.GeoSite.GetFilePath() + ".tmp", FileMode.Create, FileAccess.Write))
                {
                    await downloadStream.CopyToAsync(fs);
                    await fs.FlushAsync();
                }
                File.Move(CoreConstants.FileData.GeoSite.GetFilePath() + ".tmp", CoreConstants.FileData.GeoSite.GetFilePath(), true);

                downloadStream = await httpClient.GetStreamAsync(CoreConstants.FileData.GeoSiteCN.Url, new CancellationTokenSource(10000).Token);
                await using (downloadStream)
                await using (var fs = new FileStream(CoreConstants.FileData.GeoSiteCN.GetFilePath() + ".tmp", FileMode.Create, FileAccess.Write))
                {
                    await downloadStream.CopyToAsync(fs);
                    await fs.FlushAsync();
                }
                File.Move(CoreConstants.FileData.GeoSiteCN.GetFilePath() + ".tmp", CoreConstants.FileData.GeoSiteCN.GetFilePath(), true);

                downloadStream = await httpClient.GetStreamAsync(CoreConstants.FileData.GeoSitePrivate.Url, new CancellationTokenSource(10000).Token);
                await using (downloadStream)
                await using (var fs = new FileStream(CoreConstants.FileData.GeoSitePrivate.GetFilePath() + ".tmp", FileMode.Create, FileAccess.Write))
                {
                    await downloadStream.CopyToAsync(fs);
                    await fs.FlushAsync();
                }
                File.Move(CoreConstants.FileData.GeoSitePrivate.GetFilePath() + ".tmp", CoreConstants.FileData.GeoSitePrivate.GetFilePath(), true);

                downloadStream = await httpClient.GetStreamAsync(CoreConstants.FileData.GeoIpCN.Url, new CancellationTokenSource(10000).Token);
                await using (downloadStream)
                await using (var fs = new FileStream(CoreConstants.FileData.GeoIpCN.GetFilePath() + ".tmp", FileMode.Create, FileAccess.Write))
                {
                    await downloadStream.CopyToAsync(fs);
                    await fs.FlushAsync();
                }
                File.Move(CoreConstants.FileData.GeoIpCN.GetFilePath() + ".tmp", CoreConstants.FileData.GeoIpCN.GetFilePath(), true);

                downloadStream = await httpClient.GetStreamAsync(CoreConstants.FileData.GeoIpPrivate.Url, new CancellationTokenSource(10000).Token);
                await using (downloadStream)
                await using (var fs = new FileStream(CoreConstants.FileData.GeoIpPrivate.GetFilePath() + ".tmp", FileMode.Create, FileAccess.Write))
                {
                    await downloadStream.CopyToAsync(fs);
                    await fs.FlushAsync();
                }
                File.Move(CoreConstants.FileData.GeoIpPrivate.GetFilePath() + ".tmp", CoreConstants.FileData.GeoIpPrivate.GetFilePath(), true);

                downloadStream = await httpClient.GetStreamAsync(CoreConstants.FileData.GeoSiteAds.Url, new CancellationTokenSource(10000).Token);
                await using (downloadStream)
                await using (var fs = new FileStream(CoreConstants.FileData.GeoSiteAds.GetFilePath() + ".tmp", FileMode.Create, FileAccess.Write))
                {
                    await downloadStream.CopyToAsync(fs);
                    await fs.FlushAsync();
                }
                File.Move(CoreConstants.FileData.GeoSiteAds.GetFilePath() + ".tmp", CoreConstants.FileData.GeoSiteAds.GetFilePath(), true);

                downloadStream = await httpClient.GetStreamAsync(CoreConstants.FileData.GeoSiteGoogle.Url, new CancellationTokenSource(10000).Token);
                await using (downloadStream)
                await using (var fs = new FileStream(CoreConstants.FileData.GeoSiteGoogle.GetFilePath() + ".tmp", FileMode.Create, FileAccess.Write))
                {
                    await downloadStream.CopyToAsync(fs);
                    await fs.FlushAsync();
                }
                File.Move(CoreConstants.FileData.GeoSiteGoogle.GetFilePath() + ".tmp", CoreConstants.FileData.GeoSiteGoogle.GetFilePath(), true);

                Log.Debug("Refreshed routing files");
                return true;
            }
            catch (TaskCanceledException)
            {
                Log.Debug("Failed to refresh routing files");
            }
            catch (Exception e)
            {
                e.Message.Error(nameof(RefreshRoutingFilesAsync));
            }
            return false;
        }
    }
}
