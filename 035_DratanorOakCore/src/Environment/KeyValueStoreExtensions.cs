/*
 * Adds typed reads and writes on top of the store's string Get. Booleans are written with
 * ToString, which gives 'True' or 'False', and bool.TryParse reads these back. GetEnum returns
 * null for a missing key or a string that Enum.TryParse rejects; that parser also accepts numeric
 * strings.
 */
namespace Dratanor.Oak.Core.Environment;

public static class KeyValueStoreExtensions
{
    public static T? GetEnum<T>(this IKeyValueStore store, string key) where T : struct
    {
        var value = store.GetString(key);
        if (value is not null && Enum.TryParse<T>(value, out var result))
        {
            return result;
        }

        return null;
    }

    public static string? GetString(this IKeyValueStore store, string key)
    {
        return store.Get(key);
    }

    /// <summary>
    /// Null when nothing, or no boolean, is stored under the key.
    /// </summary>
    public static bool? GetBool(this IKeyValueStore store, string key)
    {
        return bool.TryParse(store.Get(key), out var result) ? result : null;
    }

    public static void Set(this IKeyValueStore store, string key, bool value)
    {
        store.Set(key, value.ToString());
    }
}
