namespace Dratanor.Library.Serializable.Typography;

/// <summary>
/// A typeface at a size in points.
/// </summary>
public sealed record ImmutableFont(ImmutableTypeface Typeface, double Size)
{
    public static ImmutableFont Default { get; } = new(
        new ImmutableTypeface(ImmutableFontFamily.Default, FontWeights.Normal, FontStyles.Normal, false, false), 11);

    public ImmutableFont WithSize(double size) => this with { Size = size };
}
