/*
 * Exposes the four state objects through getters only, so callers change them in place rather than
 * replace them.
 */
using IxmeZa.Core.Models.Entities;
using IxmeZa.Core.States;

namespace IxmeZa.Core.Managers
{
    public interface IStateManager
    {
        IServerState ServerState { get; }
        IAppState AppState { get; }
        IUserState UserState { get; }
        ISettingState SettingState { get; }
        void Reset();
        Task<bool> UpdateSettingsAsync(ISettingState settingState);
    }
}
