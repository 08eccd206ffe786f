namespace Dratanor.Library.Serializable.Typography;

/// <summary>
/// Weight, slant, underline and strikethrough of text. The default value is plain normal text.
/// </summary>
public readonly record struct ImmutableFontStyle(FontWeight Weight, FontStyle Style, bool Underline, bool Strikethrough)
{
    public static ImmutableFontStyle Normal => default;

    public static ImmutableFontStyle Bold => new(FontWeights.Bold, FontStyles.Normal, false, false);

    public ImmutableFontStyle WithWeight(FontWeight weight) => this with { Weight = weight };

    public ImmutableFontStyle WithStyle(FontStyle style) => this with { Style = style };

    public ImmutableFontStyle WithUnderline(bool underline) => this with { Underline = underline };

    public ImmutableFontStyle WithStrikethrough(bool strikethrough) => this with { Strikethrough = strikethrough };
}
