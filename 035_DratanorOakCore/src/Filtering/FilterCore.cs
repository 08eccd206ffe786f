using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering;

/// <summary>
/// Basic core of all Filter types.
/// </summary>
public sealed class FilterCore :
    IDataEquatable<FilterCore>
{
    /// <summary>
    /// Gets the default instance; an instance with an empty key.
    /// </summary>
    public static FilterCore Default { get; } = new(FilterKey.Empty);

    /// <summary>
    /// Wraps any key, including the empty one, with no check, so callers that need a distinct
    /// identity must pass a key from FilterKey.CreateUnique.
    /// </summary>
    public static FilterCore Create(FilterKey key)
    {
        return new FilterCore(key);
    }

    FilterCore(FilterKey key)
    {
        Key = key;
    }

    /// <summary>
    /// Gets the key unique to a filter instance that remains the same across clones.
    /// </summary>
    public FilterKey Key { get; }

    /// <summary>
    /// Equality rests on the key alone, so two cores count as data-equal exactly when they share a
    /// key; false for null.
    /// </summary>
    public bool IsDataEqual(FilterCore other)
    {
        return
            other is not null &&
            Key == other.Key;
    }

    public FilterCore WithKey(FilterKey key)
    {
        return new(key);
    }

    public sealed class Serializer : CompositeSerializer<FilterCore>
    {
        protected override void Configure()
        {
            // Members are set straight after skipping the constructor, so any rule added to the
            // constructor is not applied on deserialization.
            SkipConstructor = true;
            RegisterMember<FilterKey>(0, nameof(Key));
        }
    }
}
