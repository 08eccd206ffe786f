/*
 * Describes one measured run of text on a line: its widths, font metrics, font, color, line-height
 * setting, and a type hint that marks whitespace, soft line breaks and bullets. The Create
 * overloads derive line spacing from a TextMeasureResult. The computed properties turn these
 * metrics and the line height into the vertical space the segment takes.
 */
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.Typography;
using Grunt.Chromatics;

namespace Dratanor.Elements.Text.Results;
public sealed class TextFlowSegment
{
    /// <summary>
    /// Lets the layout width differ from the measured text width. The other overloads use TextWidth
    /// for both.
    /// </summary>
    public static TextFlowSegment Create(string text, double width, TextMeasureResult measureResult, double baselineOffset, ImmutableFont font, Color color, DoubleT lineHeight, SegmentTypeHint typeHint)
    {
        var lineSpacing = measureResult.Ascent + measureResult.Descent + measureResult.LineGap;
        return new TextFlowSegment(width, measureResult.TextWidth, measureResult.Ascent, measureResult.Descent, baselineOffset, lineSpacing, text, font, color, lineHeight, typeHint);
    }

    public static TextFlowSegment Create(string text, TextMeasureResult measureResult, double baselineOffset, ImmutableFont font, Color color, DoubleT lineHeight)
    {
        return Create(text, measureResult, baselineOffset, font, color, lineHeight, SegmentTypeHint.None);
    }

    public static TextFlowSegment Create(string text, TextMeasureResult measureResult, double baselineOffset, ImmutableFont font, Color color, DoubleT lineHeight, SegmentTypeHint typeHint)
    {
        var lineSpacing = measureResult.Ascent + measureResult.Descent + measureResult.LineGap;
        return new TextFlowSegment(measureResult.TextWidth, measureResult.TextWidth, measureResult.Ascent, measureResult.Descent, baselineOffset, lineSpacing, text, font, color, lineHeight, typeHint);
    }

    public TextFlowSegment(double width, double textWidth, double ascent,
        double descent, double baselineOffset, double lineSpacing, string text,
        ImmutableFont font, Color color, DoubleT lineHeight, SegmentTypeHint typeHint)
    {
        Width = width;
        TextWidth = textWidth;
        Ascent = ascent;
        Descent = descent;
        BaselineOffset = baselineOffset;
        LineSpacing = lineSpacing;
        Text = text;
        Font = font;
        Color = color;
        LineHeight = lineHeight;
        TypeHint = typeHint;
    }

    public double Ascent { get; }

    public double BaselineOffset { get; }

    public double LineSpacing { get; }

    public Color Color { get; }

    public double Descent { get; }

    public double EffectiveLineHeight
    {
        get
        {
            // A relative line height scales the font's line spacing, while an absolute one is used
            // as is. Example: ascent 10, descent 3 and gap 2 give LineSpacing 15, so a relative
            // value of 1.2 yields 18.
            var lineHeight = LineHeight.TypeHint == DoubleTypeHint.Relative ? LineSpacing * LineHeight.Value : LineHeight.Value;
            return lineHeight;
        }
    }

    public ImmutableFont Font { get; }

    /// <summary>
    /// Splits the extra line height evenly above and below the text. With the numbers above,
    /// TextHeight is 13, HalfMargin 2.5, LineTop 12.5 and LineBottom 5.5, which add up to 18.
    /// HalfMargin is negative when the line height is smaller than the text.
    /// </summary>
    public double HalfMargin => (EffectiveLineHeight - TextHeight) / 2;

    /// <summary>
    /// Trailing whitespace, soft line breaks and invisible bullets count as empty even when they
    /// have text. Ordinary whitespace does not.
    /// </summary>
    public bool IsEmpty => Text == string.Empty || !IsVisuallyRendered;

    public bool IsVisuallyRendered
    {
        get => TypeHint switch
        {
            SegmentTypeHint.TrailingWhitespace => false,
            SegmentTypeHint.SoftLineBreak => false,
            SegmentTypeHint.InvisibleBulletCharacter => false,
            _ => true,
        };
    }

    public double LineBottom => Descent + HalfMargin;

    public DoubleT LineHeight { get; }

    public double LineTop => Ascent + HalfMargin;

    public double TextHeight => Ascent + Descent;

    public string Text { get; }

    public double TextWidth { get; }

    public SegmentTypeHint TypeHint { get; }

    public double Width { get; }

    public void BuildHash(ArtifactHashBuilder builder)
    {
        builder.Write(Color);
        builder.Write(Font);
        builder.Write(Ascent);
        builder.Write(Descent);
        builder.Write(Text);
        builder.Write(Width);
        builder.Write(TextWidth);
        builder.Write(BaselineOffset);
        builder.Write(LineHeight.Value);
        // The hint is written next to the value, so an absolute and a relative line height with
        // the same number feed different input to the builder.
        builder.Write(LineHeight.TypeHint);
        builder.Write(TypeHint);
    }

    public override string ToString()
    {
        var typePrefix = TypeHint switch
        {
            SegmentTypeHint.Whitespace => "[ws]",
            SegmentTypeHint.TrailingWhitespace => "[tws]",
            SegmentTypeHint.SoftLineBreak => "[lb]",
            SegmentTypeHint.BulletCharacter => "[*]",
            SegmentTypeHint.InvisibleBulletCharacter => "[_*]",
            _ => string.Empty,
        };

        // Debug text: a tag for the segment type, followed by the text with spaces shown as ␣.
        var value = Text.Replace(' ', '␣');
        return $"{typePrefix}{value}";
    }

    public TextFlowSegment WithTypeHint(SegmentTypeHint update)
    {
        // Returns the same instance when the hint is unchanged, so callers cannot count on getting
        // a new object.
        if (TypeHint == update)
        {
            return this;
        }

        return new TextFlowSegment(Width, TextWidth, Ascent,
            Descent, BaselineOffset, LineSpacing, Text,
            Font, Color, LineHeight, update);
    }
}
