using System.Collections.Immutable;
using Dratanor.Oak.Core.Resources;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// A scheme of colours that blend from stop to stop; series spread evenly from the first stop to
/// the last.
/// </summary>
public sealed class GradientColorScheme : IShareableColorScheme
{
    public GradientColorScheme(ResourceItemKey key, string name, ImmutableArray<GradientColorSchemeDataColor> colors)
    {
        if (colors.IsDefaultOrEmpty)
        {
            throw new ArgumentException("A gradient needs at least one stop", nameof(colors));
        }

        Key = key;
        Name = name ?? throw new ArgumentNullException(nameof(name));
        Colors = colors.Sort(static (x, y) => x.Offset.CompareTo(y.Offset));
    }

    /// <summary>
    /// The stops, ordered by offset.
    /// </summary>
    public ImmutableArray<GradientColorSchemeDataColor> Colors { get; }

    public ResourceItemKey Key { get; }

    public string Name { get; }

    /// <summary>
    /// The colour at the fraction: before the first stop the first colour, after the last the last
    /// colour, and between two stops their blend.
    /// </summary>
    public IColorPointer GetColor(double fraction)
    {
        if (fraction <= Colors[0].Offset)
        {
            return ColorPointer.FromColor(Colors[0].Color);
        }

        for (var i = 1; i < Colors.Length; i++)
        {
            var (from, to) = (Colors[i - 1], Colors[i]);
            if (fraction <= to.Offset)
            {
                var span = to.Offset - from.Offset;
                var amount = span <= 0 ? 1f : (float)((fraction - from.Offset) / span);
                return ColorPointer.FromColor(from.Color.LerpWithColor(to.Color, amount));
            }
        }

        return ColorPointer.FromColor(Colors[^1].Color);
    }

    public IColorPointer GetColor(int seriesIndex, int seriesCount) =>
        GetColor(seriesCount <= 1 ? 0d : (double)seriesIndex / (seriesCount - 1));

    public bool IsDataEqual(IColorScheme? other) =>
        other is GradientColorScheme scheme && Key == scheme.Key && Name == scheme.Name && Colors.SequenceEqual(scheme.Colors);

    public bool IsDataEqual(IResourceItem? other) => other is IColorScheme scheme && IsDataEqual(scheme);

    public override string ToString() => $"{Name}, Key: {Key}";

    public sealed class Serializer : CompositeSerializer<GradientColorScheme>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ResourceItemKey>(0, nameof(Key));
            RegisterMember<string>(1, nameof(Name));
            RegisterMember<ImmutableArray<GradientColorSchemeDataColor>>(2, nameof(Colors));
        }
    }
}
