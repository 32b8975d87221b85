/*
 * SQLite entity for the user's settings, filled from the in-memory setting state before
 * StateManager saves it.
 */
using IxmeZa.Core.Enums;
using IxmeZa.Core.States;

namespace IxmeZa.Core.Models.Entities
{
    /// <summary>
    ///     The one settings row of gui.db.
    /// </summary>
    public class Settings : BaseEntity
    {
        public RoutingEnum Routing { get; set; }
        public LanguageEnum Language { get; set; }
        public RegionEnum Region { get; set; }
        public string primaryUrl { get; set; }
        public string productionbaseurls { get; set; }
        public string stagingbaseurls { get; set; }

        /// <summary>
        /// Overwrites every column except Id and the timestamps. The Id must stay, so the update
        /// still finds this row; CreatedAt and UpdatedAt are not touched here.
        /// </summary>
        public void Load(ISettingState settingState)
        {
            Routing = settingState.Routing;
            Language = settingState.Language;
            Region = settingState.Region;
            primaryUrl = settingState.primaryUrl;
            productionbaseurls = settingState.ProductionBaseurls;
            stagingbaseurls = settingState.StagingBaseurls;
        }
    }
}
