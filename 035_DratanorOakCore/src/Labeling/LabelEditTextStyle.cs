/*
 * Holds a partial text style for label editing, where a null property means that attribute is not
 * set, and converts it to a TextStyle.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Text;
using Dratanor.Library.Serializable.Typography;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Labeling;

/// <summary>Editable text style (partial. Nullable is possible, but not Guaranteed).</summary>
public sealed record LabelEditTextStyle(
    Color? BackgroundColor,
    FontColor? ForegroundColor,
    ImmutableFontFamily? FontFamily,
    double? FontSize,
    bool? IsBold,
    bool? IsItalic,
    bool? IsUnderline,
    TextAlignment? HorizontalAlignment,
    BaselineAlignment? BaselineAlignment,
    double? ParagraphSpacing)
{
    /// <summary>
    /// Every property is null; each access builds a new instance, but record value equality makes
    /// them compare equal.
    /// </summary>
    public static LabelEditTextStyle Empty => new
    (
        null, null, null,
        null, null, null, null,
        null, null, null
    );

    /// <summary>
    /// Arguments are positional, so their order must match the TextStyle constructor;
    /// ParagraphSpacing is not passed.
    /// </summary>
    public TextStyle ToTextStyle() =>
        new
        (
            BackgroundColor, ForegroundColor, FontFamily,
            FontSize, IsBold, IsItalic, IsUnderline,
            HorizontalAlignment, BaselineAlignment
        );
}
