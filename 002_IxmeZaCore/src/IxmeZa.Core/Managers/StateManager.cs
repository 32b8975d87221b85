/*
 * Holds the four in-memory state objects the app shares, and writes the setting state back to the
 * single Settings row through the SQLite data context. The state objects are created with the
 * manager and live as long as it does. Reset clears server, user and app state but leaves the
 * settings alone.
 */
using IxmeZa.Core.Data;
using IxmeZa.Core.Models.Entities;
using IxmeZa.Core.States;

namespace IxmeZa.Core.Managers
{
    public sealed class StateManager : IStateManager
    {
        private readonly DataContext _dataContext;

        public StateManager(DataContext dataContext)
        {
            _dataContext = dataContext ?? throw new ArgumentNullException(nameof(dataContext));
        }

        /// <summary>
        /// Get-only and never replaced, so callers may keep references to these objects.
        /// </summary>
        public IServerState ServerState { get; } = new ServerState();
        public IAppState AppState { get; } = new AppState();
        public IUserState UserState { get; } = new UserState();
        public ISettingState SettingState { get; } = new SettingState();

        public void Reset()
        {
            ServerState.Reset();
            UserState.Reset();
            AppState.Reset();
        }

        /// <summary>
        /// Copies the state into the first Settings row and saves it. It returns false when the
        /// table is empty, because no row is inserted here, and also when the update changes no
        /// row.
        /// </summary>
        public async Task<bool> UpdateSettingsAsync(ISettingState settingState)
        {
            // With limit 1, only the first row is ever read and updated.
            var settings = await _dataContext.QueryAsync<Settings>("select * from Settings limit 1");
            if (settings.Count == 0)
            {
                return false;
            }

            settings[0].Load(settingState);
            return await _dataContext.UpdateAsync(settings[0]) > 0;
        }
    }
}
