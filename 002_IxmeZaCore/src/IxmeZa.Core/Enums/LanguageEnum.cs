/*
 * Interface languages with display keys. zh_Hans is 0, the default value.
 */
using IxmeZa.Core.Attributes;

namespace IxmeZa.Core.Enums
{
    public enum LanguageEnum
    {
        [TranslationKey("LanguageSimplifiedChinese_Text")]
        zh_Hans,
        [TranslationKey("LanguageEnglish_Text")]
        en_US
    }
}
