/*
 * Same members as RegionConnectEnum but with its own keys; all, the default, has none.
 */
using IxmeZa.Core.Attributes;

namespace IxmeZa.Core.Enums
{
    public enum RegionEnum
    {
        all,
        [TranslationKey("RegionChina_Text")]
        region_china,
        [TranslationKey("RegionOverseas_Text")]
        region_overseas
    }
}
