/*
 * Region choice for connecting. all, the default 0, carries no TranslationKey.
 */
using IxmeZa.Core.Attributes;

namespace IxmeZa.Core.Enums
{
    public enum RegionConnectEnum
    {
        all,
        [TranslationKey("RegionConnectChina_Text")]
        region_china,
        [TranslationKey("RegionConnectOverseas_Text")]
        region_overseas
    }
}
