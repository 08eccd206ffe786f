/*
 * Cache key for specific bindings whose identity is the serializer type argument. Equality
 * requires the other key to be the same closed generic type, so keys for different serializers
 * never match and the type comparison only confirms the match; the hash is the serializer type's
 * hash.
 */
using System;

namespace Dratanor.Serialization.Bindings;

internal sealed class SpecificBindingKey<TSerializer> : IBindingKey, IEquatable<IBindingKey>
    where TSerializer : ISerializer
{
    public SpecificBindingKey()
    {
        _serializerType = typeof(TSerializer);
    }

    private bool Equals(SpecificBindingKey<TSerializer> other)
    {
        return _serializerType == other._serializerType;
    }

    public bool Equals(IBindingKey? other)
    {
        if (other is null)
            return false;
        if (ReferenceEquals(this, other))
            return true;
        return other is SpecificBindingKey<TSerializer> otherKey && Equals(otherKey);
    }

    public override bool Equals(object? obj)
    {
        if (obj is null)
            return false;
        if (ReferenceEquals(this, obj))
            return true;
        return obj is SpecificBindingKey<TSerializer> otherKey && Equals(otherKey);
    }

    public override int GetHashCode()
    {
        return _serializerType.GetHashCode();
    }

    /// <summary>
    /// Both operators go through static object.Equals, so two nulls compare equal and a single null
    /// compares unequal.
    /// </summary>
    public static bool operator ==(SpecificBindingKey<TSerializer>? left, SpecificBindingKey<TSerializer>? right)
    {
        return Equals(left, right);
    }

    public static bool operator !=(SpecificBindingKey<TSerializer>? left, SpecificBindingKey<TSerializer>? right)
    {
        return !Equals(left, right);
    }

    private readonly Type _serializerType;
}
