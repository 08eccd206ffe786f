namespace Dratanor.Oak.Core.Filtering;

public static class FilterExtensions
{
    /// <summary>
    /// Gets the unique key for the specified <paramref name="self"/>.
    /// </summary>
    public static FilterKey GetKey<T>(this T self)
        where T : IFilter
    {
        return self.FilterCore.Key;
    }

    /// <summary>
    /// Returns a copy of <paramref name="self"/> with a unique key.
    /// </summary>
    public static IFilter Unique(this IFilter self)
    {
        // Replaces the core's key with a fresh one so the copy no longer matches the original by
        // key.
        return self.WithFilterCore(
            self.FilterCore.WithKey(FilterKey.CreateUnique()));
    }

    public static T WithCore<T>(this T self, FilterCore filterCore)
        where T : IFilter
    {
        // The cast throws when WithFilterCore returns a type other than T.
        return (T)self.WithFilterCore(filterCore);
    }
}
