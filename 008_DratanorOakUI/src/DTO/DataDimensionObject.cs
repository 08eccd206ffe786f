/*
 * Holds a data dimension's key and display name, with value equality over both fields. Hashing
 * uses the same two fields, so two instances with equal key and name behave as one dictionary or
 * set key.
 */
using System;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.UI.DTO
{
    /// <summary>
    /// Immutable
    /// </summary>
    public sealed class DataDimensionObject : IEquatable<DataDimensionObject>
    {
        public DataDimensionObject(DataDimensionKey key, string name)
        {
            Key = key;
            // A null name throws, which lets Equals call Name.Equals without a null check.
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public DataDimensionKey Key { get; }

        public string Name { get; }

        public bool Equals(DataDimensionObject? other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other == null)
                return false;

            // Both fields must match. Names compare ordinally and case-sensitively, so "Region"
            // and "region" are different objects.
            return Key.Equals(other.Key) && Name.Equals(other.Name);
        }

        public override bool Equals(object? obj)
        {
            // An argument of any other type becomes null through the as-cast and so compares
            // false.
            return Equals(obj as DataDimensionObject);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Key, Name);
        }
    }
}
