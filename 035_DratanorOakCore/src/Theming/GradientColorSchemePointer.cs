/*
 * Refers to a gradient colour scheme by its resource key, which alone drives Equals and
 * GetHashCode. The nested serializer writes only that key and skips the constructor when reading.
 */
using Dratanor.Oak.Core.Resources;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// Points at a gradient colour scheme among the resources of the project.
/// </summary>
public sealed class GradientColorSchemePointer : IResourceColorSchemePointer, IEquatable<GradientColorSchemePointer>
{
    public GradientColorSchemePointer(ResourceItemKey key)
    {
        Key = key;
    }

    public ResourceItemKey Key { get; }

    public bool Equals(GradientColorSchemePointer? other) => other is not null && Key == other.Key;

    /// <summary>
    /// Returns false for any other pointer kind, including a custom scheme pointer that shares this
    /// key.
    /// </summary>
    public bool Equals(IColorSchemePointer? other) => other is GradientColorSchemePointer pointer && Equals(pointer);

    public override bool Equals(object? obj) => obj is GradientColorSchemePointer pointer && Equals(pointer);

    public override int GetHashCode() => Key.GetHashCode();

    public sealed class Serializer : CompositeSerializer<GradientColorSchemePointer>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ResourceItemKey>(0, nameof(Key));
        }
    }
}
