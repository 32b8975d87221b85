/*
 * User settings plus base URL strings, filled from a Settings entity by Load. primaryUrl is
 * lowercase, unlike its siblings, and the URL sets are single strings rather than the lists in
 * CoreConstants.Urls.
 */
using IxmeZa.Core.Enums;
using IxmeZa.Core.Models.Entities;

namespace IxmeZa.Core.States
{
    public interface ISettingState
    {
        RoutingEnum Routing { get; set; }
        LanguageEnum Language { get; set; }
        RegionEnum Region { get; set; }
        LanguageEnum InitializedLanguage { get; set; }

        string primaryUrl { get; set; }
        string ProductionBaseurls { get; set; }
        string StagingBaseurls { get; set; }

        void Load(Settings settings);
    }
}
