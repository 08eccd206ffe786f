/*
 * Refers to a custom colour scheme by its resource key. Equality and the hash code rest on the key
 * alone, and the nested serializer stores only that key.
 */
using Dratanor.Oak.Core.Resources;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// Points at a custom colour scheme among the resources of the project.
/// </summary>
public sealed class CustomColorSchemePointer : IResourceColorSchemePointer, IEquatable<CustomColorSchemePointer>
{
    public CustomColorSchemePointer(ResourceItemKey key)
    {
        Key = key;
    }

    public ResourceItemKey Key { get; }

    public bool Equals(CustomColorSchemePointer? other) => other is not null && Key == other.Key;

    /// <summary>
    /// A gradient scheme pointer with the same key is still unequal, because the type must match
    /// first.
    /// </summary>
    public bool Equals(IColorSchemePointer? other) => other is CustomColorSchemePointer pointer && Equals(pointer);

    public override bool Equals(object? obj) => obj is CustomColorSchemePointer pointer && Equals(pointer);

    public override int GetHashCode() => Key.GetHashCode();

    public sealed class Serializer : CompositeSerializer<CustomColorSchemePointer>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ResourceItemKey>(0, nameof(Key));
        }
    }
}
