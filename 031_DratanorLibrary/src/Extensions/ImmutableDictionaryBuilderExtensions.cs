using System.Collections.Immutable;

namespace Dratanor.Library.Extensions;

public static class ImmutableDictionaryBuilderExtensions
{
    /// <summary>
    /// Adds the entry and hands the builder back, so that entries can be chained.
    /// </summary>
    public static ImmutableDictionary<TKey, TValue>.Builder AddReturn<TKey, TValue>(this ImmutableDictionary<TKey, TValue>.Builder builder, TKey key, TValue value)
        where TKey : notnull
    {
        builder.Add(key, value);
        return builder;
    }
}
