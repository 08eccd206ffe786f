/*
 * Immutable description of one paragraph: its content, alignment, wrapping, ruler, spacing and
 * line height. GetText returns the content's text.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Serializable;

namespace Dratanor.Elements.Text;

public sealed class TextParagraph : ITextBlock
{
    /// <summary>
    /// Stores every argument as given, without checks or defaults; the ruler's tab width is only
    /// checked when tab stops are computed.
    /// </summary>
    public TextParagraph(ParagraphContent content, HorizontalAlignment horizontalAlignment, TextWrapping textWrapping, TextRuler ruler, double paragraphSpacing, DoubleT lineHeight)
    {
        Content = content;
        HorizontalAlignment = horizontalAlignment;
        TextWrapping = textWrapping;
        Ruler = ruler;
        ParagraphSpacing = paragraphSpacing;
        LineHeight = lineHeight;
    }

    public ParagraphContent Content { get; }

    public HorizontalAlignment HorizontalAlignment { get; }

    public DoubleT LineHeight { get; }

    public double ParagraphSpacing { get; }

    public TextRuler Ruler { get; }

    public TextWrapping TextWrapping { get; }

    public string GetText() => Content.Text;
}
