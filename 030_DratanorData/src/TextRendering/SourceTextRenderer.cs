/*
 * Dispatches document content to per-type text renderers. Blocks (paragraphs, lists) and inlines
 * (numbers, text, dates, booleans) are matched by runtime type and sent to the matching overload.
 * The paragraph, list and whole-text renderers receive this instance and call back into it for
 * their children, so nesting is rendered recursively through one dispatcher. Sub-renderers are
 * created on first use and then cached in the fields.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Logging;
using System.Globalization;

namespace Dratanor.Data.TextRendering;

public sealed class SourceTextRenderer
{
    public static readonly SourceTextRenderer Default = new SourceTextRenderer();

    private BooleanTextRenderer _booleanRenderer;

    private ListBlockTextRenderer _listBlockRenderer;

    private ParagraphTextRenderer _paragraphRenderer;

    private StringTextRenderer _stringRenderer;

    private TextRenderer _textRenderer;

    private BooleanTextRenderer BooleanRenderer => _booleanRenderer ?? (_booleanRenderer = new BooleanTextRenderer());

    private ListBlockTextRenderer ListBlockRenderer => _listBlockRenderer ?? (_listBlockRenderer = new ListBlockTextRenderer(this));

    private ParagraphTextRenderer ParagraphRenderer => _paragraphRenderer ?? (_paragraphRenderer = new ParagraphTextRenderer(this));

    private StringTextRenderer StringRenderer => _stringRenderer ?? (_stringRenderer = new StringTextRenderer());
    
    private TextRenderer TextRenderer => _textRenderer ?? (_textRenderer = new TextRenderer(this));

    /// <summary>
    /// Unmatched or null content is logged as a NotSupportedException naming its type, or
    /// &lt;null&gt;, and renders as an empty string instead of throwing.
    /// </summary>
    private static string UnknownValue(IBlock source)
    {
        Logger.Log(new NotSupportedException("Unknown block type: [" + (source?.GetType().ToString() ?? "<null>") + "]"));

        return "";
    }

    private static string UnknownValue(IInline source)
    {
        Logger.Log(new NotSupportedException("Unknown inline type: [" + (source?.GetType().ToString() ?? "<null>") + "]"));

        return "";
    }

    /// <summary>
    /// The culture is not used; only the boolean state is passed on.
    /// </summary>
    public string Render(BooleanRun content, CultureInfo culture)
    {
        return BooleanRenderer.Render(content.State);
    }

    public string Render(DateTimeRun content, CultureInfo culture)
    {
        return DateTimeInvariantTextRenderer.Render(content.DateTime, culture);
    }

    public string Render(IBlock content, CultureInfo culture)
    {
        // A null block matches no type pattern and falls to the default arm.
        return content switch
        {
            Paragraph paragraph => Render(paragraph, culture),
            ListBlock list => Render(list, culture),
            _ => UnknownValue(content)
        };
    }

    public string Render(IInline content, CultureInfo culture)
    {
        // A null inline likewise reaches UnknownValue through the default arm.
        return content switch
        {
            NumberRun number => Render(number, culture),
            TextRun text => Render(text, culture),
            DateTimeRun dateTime => Render(dateTime, culture),
            BooleanRun boolean => Render(boolean, culture),
            _ => UnknownValue(content)
        };
    }

    public string Render(ListBlock content, CultureInfo culture)
    {
        return ListBlockRenderer.Render(content, culture);
    }

    /// <summary>
    /// Culture is unused here: the number carries its own format and localization info.
    /// </summary>
    public string Render(NumberRun content, CultureInfo culture)
    {
        return NumberTextRenderer.Render(content.Number);
    }

    public string Render(Paragraph content, CultureInfo culture)
    {
        return ParagraphRenderer.Render(content, culture);
    }

    public string Render(Text content, CultureInfo culture)
    {
        return TextRenderer.Render(content, culture);
    }

    public string Render(TextRun content, CultureInfo culture)
    {
        // A null TextRun text comes back as the <Null> marker.
        return StringRenderer.Render(content.Text);
    }
}
