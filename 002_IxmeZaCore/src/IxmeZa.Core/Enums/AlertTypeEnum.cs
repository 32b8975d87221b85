/*
 * Alert kinds. None, the default, has no TranslationKey, and the other keys lack a _Text suffix.
 */
using IxmeZa.Core.Attributes;

namespace IxmeZa.Core.Enums
{
    public enum AlertTypeEnum
    {
        None,
        [TranslationKey("TunDetectedFailed")]
        TunDetectedFailed,

        [TranslationKey("SystemTimeDiff")]
        SystemTimeDiff
    }
}
