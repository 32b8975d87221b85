/*
 * Reads return strings and take a default value from the caller. Writes accept object, so a value
 * of any type can be passed.
 */
namespace IxmeZa.Core.Helpers
{
    public interface IRegistryEditor
    {
        string ReadRegistryValue(string path, string key, string defaultValue);
        void WriteRegistryValue(string path, string key, object value);
    }
}
