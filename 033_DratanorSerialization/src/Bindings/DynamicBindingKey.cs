/*
 * Cache key for dynamic bindings whose identity is the reference of its type-info factory: two
 * keys are equal exactly when they wrap the same factory object. The hash is the factory's hash,
 * so equal keys land in the same dictionary bucket.
 */
using System;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Bindings;

internal sealed class DynamicBindingKey : IBindingKey, IEquatable<IBindingKey>
{
    public DynamicBindingKey(ITypeInfoFactory factory)
    {
        ArgumentNullException.ThrowIfNull(factory, nameof(factory));

        _factory = factory;
    }

    public bool Equals(DynamicBindingKey? other)
    {
        if (other is null)
            return false;
        if (ReferenceEquals(this, other))
            return true;
        return ReferenceEquals(_factory, other._factory);
    }

    public bool Equals(IBindingKey? other)
    {
        if (other is null)
            return false;
        if (ReferenceEquals(this, other))
            return true;
        // A key of any other IBindingKey type is never equal, even if it wraps the same factory.
        return other is DynamicBindingKey otherKey && Equals(otherKey);
    }

    public override bool Equals(object? obj)
    {
        if (obj is null)
            return false;
        if (ReferenceEquals(this, obj))
            return true;
        return obj is DynamicBindingKey otherKey && Equals(otherKey);
    }

    public override int GetHashCode()
    {
        return _factory.GetHashCode();
    }

    /// <summary>
    /// The static object.Equals handles null on either side, then defers to the virtual Equals
    /// override.
    /// </summary>
    public static bool operator ==(DynamicBindingKey? left, DynamicBindingKey? right)
    {
        return Equals(left, right);
    }

    public static bool operator !=(DynamicBindingKey? left, DynamicBindingKey? right)
    {
        return !Equals(left, right);
    }

    private readonly ITypeInfoFactory _factory;
}
