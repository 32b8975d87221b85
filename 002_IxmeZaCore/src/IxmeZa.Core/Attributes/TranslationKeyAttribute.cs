/*
 * Marks a field with one key string, which GetTranslationKey reads back for an enum value.
 */
using System;

namespace IxmeZa.Core.Attributes;

[AttributeUsage(AttributeTargets.Field)]
public class TranslationKeyAttribute : Attribute
{
    public string Key { get; }

    public TranslationKeyAttribute(string key)
    {
        Key = key;
    }
}
