/*
 * Holds a named, keyed list of at least one colour and hands out ColorPointer values from it,
 * either by a fraction along the list or by series index. IsDataEqual compares key, name and
 * colours in order. The nested serializer stores those same three members.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Resources;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// A scheme of discrete colours: series take them in turn, starting over after the last.
/// </summary>
public sealed class CustomColorScheme : IShareableColorScheme
{
    public CustomColorScheme(ResourceItemKey key, string name, ImmutableArray<Color> colors)
    {
        if (colors.IsDefaultOrEmpty)
        {
            throw new ArgumentException("A colour scheme needs at least one colour", nameof(colors));
        }

        Key = key;
        Name = name ?? throw new ArgumentNullException(nameof(name));
        Colors = colors;
    }

    public ImmutableArray<Color> Colors { get; }

    public ResourceItemKey Key { get; }

    public string Name { get; }

    /// <summary>
    /// The fraction picks one of the colours: 0 the first, 1 the last.
    /// </summary>
    public IColorPointer GetColor(double fraction)
    {
        // With four colours, 0.5 gives floor(2.0), which is index 2, while 1.0 gives 4, which Min
        // turns into the last index 3. Fractions outside 0 to 1 are clamped first.
        var index = (int)Math.Floor(Math.Clamp(fraction, 0d, 1d) * Colors.Length);
        return ColorPointer.FromColor(Colors[Math.Min(index, Colors.Length - 1)]);
    }

    /// <summary>
    /// The second modulo keeps negative indexes in range: with three colours, index -1 gives (-1 +
    /// 3) % 3 = 2, and index 4 gives 1.
    /// </summary>
    public IColorPointer GetColor(int seriesIndex, int seriesCount) =>
        ColorPointer.FromColor(Colors[((seriesIndex % Colors.Length) + Colors.Length) % Colors.Length]);

    public bool IsDataEqual(IColorScheme? other) =>
        other is CustomColorScheme scheme && Key == scheme.Key && Name == scheme.Name && Colors.SequenceEqual(scheme.Colors);

    public bool IsDataEqual(IResourceItem? other) => other is IColorScheme scheme && IsDataEqual(scheme);

    public override string ToString() => $"{Name}, Key: {Key}";

    public sealed class Serializer : CompositeSerializer<CustomColorScheme>
    {
        protected override void Configure()
        {
            // The constructor is skipped, so the at-least-one-colour check does not run on
            // deserialized schemes.
            SkipConstructor = true;
            RegisterMember<ResourceItemKey>(0, nameof(Key));
            RegisterMember<string>(1, nameof(Name));
            RegisterMember<ImmutableArray<Color>>(2, nameof(Colors));
        }
    }
}
