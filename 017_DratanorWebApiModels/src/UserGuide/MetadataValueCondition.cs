/*
 * Immutable condition naming a metadata key and the value it should hold. Both strings are
 * required: the constructor throws ArgumentNullException on either null, so GetHashCode can call
 * them directly.
 */
#nullable enable annotations
using System;

namespace Dratanor.WebApi.Models.UserGuide
{
    public sealed class MetadataValueCondition : ICondition
    {
        public MetadataValueCondition(string key, string value)
        {
            Key = key ?? throw new ArgumentNullException(nameof(key));
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public string Key { get; }

        public string Value { get; }

        public override bool Equals(object? obj) => obj is MetadataValueCondition other && Key == other.Key && Value == other.Value;
        public override int GetHashCode() => -450855649 + Key.GetHashCode() + Value.GetHashCode();
    }
}
