using System.Reflection;
using IxmeZa.Core.Attributes;

namespace IxmeZa.Core.Extensions
{
    /// <summary>
    /// Looks up the enum field named by the value. A value with no named member, such as an
    /// undefined number, matches nothing and yields null.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Enums method to resolve a key in the enum with the translation key attribute.
        /// </summary>
        /// <param name="value">the enum</param>
        /// <returns>Matched attribute or null</returns>
        public static string GetTranslationKey(this System.Enum value)
        {
            var member = value.GetType().GetMember(value.ToString()).FirstOrDefault();
            // Passing false reads only the attribute declared on that field itself.
            var attribute = member?.GetCustomAttribute<TranslationKeyAttribute>(false);
            return attribute?.Key;
        }
    }
}
