/*
 * Extension methods that turn any reference-type object into JSON and back, sharing one options
 * instance that leaves null properties out of the output.
 */
using System.Text.Json.Serialization;
using System.Text.Json;

namespace IxmeZa.Core.Extensions
{
    public static class SerializerExtensions
    {
        /// <summary>
        /// Shared by both methods; WhenWritingNull drops null-valued properties, so an unset
        /// section is omitted rather than written as null.
        /// </summary>
        private static readonly JsonSerializerOptions DefaultSerializerOptions = new()
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };

        public static string SerializeJson<TData>(this TData data) where TData : class
        {
            return JsonSerializer.Serialize(data, DefaultSerializerOptions);
        }

        public static TData DeserializeJson<TData>(this string data) where TData : class
        {
            // Null or empty input returns null without calling the serializer, which would
            // otherwise throw on empty text.
            return string.IsNullOrEmpty(data)
                ? default
                : JsonSerializer.Deserialize<TData>(data, DefaultSerializerOptions);
        }
    }
}
