// Stand-in for the JSON and dictionary helpers of the maker's shared library, which can't be had
// here: only what src/ChipCheck/ChipCheckForm.cs uses, on System.Text.Json.
using System.Text.Json;

namespace Common.Tools
{
    public static class JsonTools
    {
        public static string Serialize<T>(T value)
        {
            return JsonSerializer.Serialize(value);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json);
        }
    }

    public static class DictionaryExtensions
    {
        public static void AddOrReplace<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }
    }
}
