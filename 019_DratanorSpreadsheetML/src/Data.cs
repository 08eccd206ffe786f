/*
 * Parses a spreadsheet-namespace Data element into a value type, a ticked flag and a flat list of
 * inline runs. Read checks the element name and the required Type attribute, then walks the nested
 * HTML-namespace formatting elements recursively. An immutable State is passed down the walk, and
 * each child copies and extends it. Leaf text is split on newlines into text runs with line breaks
 * between them, and each run is stamped with the formatting gathered along its ancestor path.
 */
using Dratanor.Foundation;
using System.Collections.Immutable;
using System.Xml.Linq;

namespace Dratanor.SpreadsheetML;

public sealed class Data : IData
{
    public Data(
        DataType type,
        bool ticked,
        ImmutableArray<IInline> inlines)
    {
        Inlines = inlines;
        Ticked = ticked;
        Type = type;
    }

    public ImmutableArray<IInline> Inlines { get; }
    public bool Ticked { get; }
    public DataType Type { get; }

    public static Data Read(XElement data)
    {
        if (data.Name != s_data)
            throw new ArgumentException("Can only parse Data XElement types.");

        var type = data.Attribute(s_type)?.ValueAsEnum<DataType>()
            ?? throw new ArgumentException("Data element is missing Type attribute.");

        var inlines = GetInlines(new State(), data).ToImmutableArray();

        // A missing attribute makes the left side null, and null == 1 is false, so Ticked is true
        // only for an attribute that parses to 1.
        var ticked = data.Attribute(s_ticked)?.ValueAsInt32() == 1;

        return new Data(type, ticked, inlines);
    }

    private static readonly XName s_bold
        = XName.Get("B", "http://www.w3.org/TR/REC-html40");

    private static readonly XName s_data
        = XName.Get("Data", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_font
        = XName.Get("Font", "http://www.w3.org/TR/REC-html40");

    private static readonly XName s_italic
        = XName.Get("I", "http://www.w3.org/TR/REC-html40");

    private static readonly XName s_strikethrough
        = XName.Get("S", "http://www.w3.org/TR/REC-html40");

    private static readonly XName s_subscript
        = XName.Get("Sub", "http://www.w3.org/TR/REC-html40");

    private static readonly XName s_superscript
        = XName.Get("Sup", "http://www.w3.org/TR/REC-html40");

    private static readonly XName s_ticked
        = XName.Get("Ticked", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_type
        = XName.Get("Type", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_underline
        = XName.Get("U", "http://www.w3.org/TR/REC-html40");

    private static Inline? CreateInline(State state, string value)
    {
        // Empty segments give no run, but their line break is still emitted. For example, "a\n\nb"
        // yields a, break, break, b.
        if (value == string.Empty)
            return null;

        return new(
            state.Bold,
            state.Italic,
            state.Underline,
            state.Strikethrough,
            state.Superscript,
            state.Subscript,
            state.Font,
            value);
    }

    /// <summary>
    /// Each segment is paired with a trailing line break, and SkipLast(1) drops the break after the
    /// final segment. For example, "a\nb" gives [a, break, b, break] and ends as a, break, b.
    /// </summary>
    private static IEnumerable<IInline> GetInlinesFromContent(State state, XElement element)
        => element.Value.Split('\n').SelectMany(
            x => new IInline?[] { CreateInline(state, x), new LineBreak() }).ExceptNulls().SkipLast(1);

    /// <summary>
    /// Each child's state is derived from that child before recursing, so a formatting tag affects
    /// only its own subtree and never its siblings.
    /// </summary>
    private static IEnumerable<IInline> GetInlinesFromDirectDescendants(State state, XElement element)
        => element.Elements().SelectMany(x => GetInlines(UpdateFrom(state, x), x));

    /// <summary>
    /// When an element has child elements, only those children are walked, so text nodes sitting
    /// directly beside them are not emitted.
    /// </summary>
    private static IEnumerable<IInline> GetInlines(State state, XElement element)
        => element.HasElements
            ? GetInlinesFromDirectDescendants(state, element)
            : GetInlinesFromContent(state, element);

    /// <summary>
    /// Flags are only ever switched on, never off. An unrecognised element returns the state
    /// unchanged, so its contents inherit the outer formatting.
    /// </summary>
    private static State UpdateFrom(State state, XElement element)
    {
        if (element.Name == s_bold)
            return state with { Bold = true };

        if (element.Name == s_italic)
            return state with { Italic = true };

        if (element.Name == s_strikethrough)
            return state with { Strikethrough = true };

        if (element.Name == s_superscript)
            return state with { Superscript = true };

        if (element.Name == s_subscript)
            return state with { Subscript = true };

        if (element.Name == s_underline)
            return state with { Underline = true };

        // A nested Font replaces any outer Font as a whole rather than merging with it.
        if (element.Name == s_font)
            return state with { Font = InnerFont.Read(element) };

        return state;
    }

    /// <summary>
    /// A record, so that `with` yields copies and sibling branches cannot share mutations. Every
    /// default is off.
    /// </summary>
    private sealed record State(
        bool Bold = false,
        bool Italic = false,
        bool Underline = false,
        bool Strikethrough = false,
        bool Superscript = false,
        bool Subscript = false,
        InnerFont? Font = null
    );
}
