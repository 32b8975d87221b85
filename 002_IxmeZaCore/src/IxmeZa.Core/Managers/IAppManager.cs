/*
 * App-level operations keyed by app id: startup, admin check, version check, settings save and
 * routing file refresh.
 */
using IxmeZa.Core.Models.Data;
using IxmeZa.Core.States;

namespace IxmeZa.Core.Managers
{
    public interface IAppManager
    {
        bool CheckAdministratorMode();
        void InitApp(string appId);
        Task<AppVersionInfo> CheckForVersionUpdate(string appId);
        Task<bool> UpdateSettingsAsync(ISettingState settingState);
        Task<bool> RefreshRoutingFilesAsync();
    }
}
