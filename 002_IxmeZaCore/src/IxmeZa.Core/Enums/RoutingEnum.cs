/*
 * Global or rule-based routing with display keys. Global is 0, the default.
 */
using IxmeZa.Core.Attributes;

namespace IxmeZa.Core.Enums
{
    public enum RoutingEnum
    {
        [TranslationKey("SettingsRoutingGlobal_Text")]
        Global,
        [TranslationKey("SettingsRoutingRule_Text")]
        Rule
    }
}
