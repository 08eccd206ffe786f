using System.Collections.Immutable;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.SpreadsheetML;

/// <summary>
/// Represents a SpreadsheetML style, which can be inherited from and defines formatting for cells.
/// </summary>
/// <remarks>
/// Be aware that there is no ordering of latter-read parse-initialized properties based on priority.<br />
/// Individually, each <see cref="Style"/> is just a set of properties that are meant to be applied onto a cell.<br />
/// What it does means that it has a level of influence based only on its dictionary key, not its read order.<br />
/// This means that it's possible that <see cref="Style"/> with key of "s62" can be read before key "s21" or vice versa.
/// </remarks>
public sealed class Style
{
    private static readonly XName s_alignment = XName.Get("Alignment", Utilities.SpreadsheetNamespace);
    private static readonly XName s_borders = XName.Get("Borders", Utilities.SpreadsheetNamespace);
    private static readonly XName s_font = XName.Get("Font", Utilities.SpreadsheetNamespace);
    private static readonly XName s_id = XName.Get("ID", Utilities.SpreadsheetNamespace);
    private static readonly XName s_interior = XName.Get("Interior", Utilities.SpreadsheetNamespace);
    private static readonly XName s_name = XName.Get("Name", Utilities.SpreadsheetNamespace);
    private static readonly XName s_numberFormat = XName.Get("NumberFormat", Utilities.SpreadsheetNamespace);
    private static readonly XName s_parent = XName.Get("Parent", Utilities.SpreadsheetNamespace);
    private static readonly XName s_style = XName.Get("Style", Utilities.SpreadsheetNamespace);
    private static readonly XName s_styles = XName.Get("Styles", Utilities.SpreadsheetNamespace);

    /// <summary>
    /// Initializes a new instance of <see cref="Style"/>.
    /// </summary>
    /// <param name="id">Unique identifier within namespace of workbook.</param>
    /// <param name="name">Name of style.</param>
    /// <param name="parent">Parent style ID that this style inherits from.</param>
    /// <param name="numberFormat">Number format definition.</param>
    /// <param name="font">Font definition.</param>
    /// <param name="alignment">Alignment definition.</param>
    /// <param name="borders">Border definitions.</param>
    /// <param name="interior">Background definition.</param>
    /// <exception cref="ArgumentNullException"><paramref name="id"/> is null.</exception>
    public Style(string id, string? name, string? parent, NumberFormat? numberFormat, Font? font, Alignment? alignment, ImmutableArray<Border> borders, Interior? interior)
    {
        Alignment = alignment;
        Borders = borders;
        Font = font;
        // Id is the only required value, because it becomes the dictionary key. Every other
        // definition may be null.
        Id = id ?? throw new ArgumentNullException(nameof(id));
        Interior = interior;
        Name = name;
        NumberFormat = numberFormat;
        Parent = parent;
    }

    /// <summary>
    /// Gets the alignment definition, if defined.
    /// </summary>
    public Alignment? Alignment { get; }

    /// <summary>
    /// Gets the border definitions.
    /// </summary>
    /// <remarks>
    /// <br />If there is no Borders XML tag, this will always return <see cref="ImmutableArray.Empty"/>.
    /// </remarks>
    public ImmutableArray<Border> Borders { get; }

    /// <summary>
    /// Gets the font definition, if defined.
    /// </summary>
    public Font? Font { get; }

    /// <summary>
    /// Gets the ID within this workbook.
    /// </summary>
    public string Id { get; }

    /// <summary>
    /// Gets the background definition, if defined.
    /// </summary>
    public Interior? Interior { get; }

    /// <summary>
    /// Gets the name of this style.
    /// </summary>
    public string? Name { get; }

    /// <summary>
    /// Gets the number format definition, if defined.
    /// </summary>
    public NumberFormat? NumberFormat { get; }

    /// <summary>
    /// Gets the style ID that this style inherits from, if set.
    /// </summary>
    public string? Parent { get; }

    /// <summary>
    /// Read a <see cref="XElement"/> tag into an <see cref="IEnumerable{Style}"/>.
    /// </summary>
    /// <param name="stylesTag">Styles <see cref="XElement"/>.</param>
    /// <returns>Parsed <see cref="IEnumerable{Style}"/>.</returns>
    /// <exception cref="ArgumentException">Thrown when <paramref name="stylesTag"/> is not a Styles tag.</exception>
    /// <exception cref="ArgumentException">Thrown when there are multiple tags that conflict with values that are only expected to have one tag.</exception>
    public static ImmutableDictionary<string, Style> ReadStyleTags(XElement stylesTag)
    {
        if (stylesTag.Name != s_styles)
        {
            throw new ArgumentException("Can only parse Styles XElement types.");
        }

        // ToImmutableDictionary throws ArgumentException when two Style tags share an ID. The
        // result has no order, so read order never decides priority. An empty Styles tag gives an
        // empty dictionary.
        return stylesTag
            .Elements(s_style)
            .Select(ReadIdStylePair)
            .ToImmutableDictionary();
    }

    /// <summary>
    /// Reads a <see cref="XElement"/> tag into an <see cref="Alignment"/>.
    /// </summary>
    /// <param name="style">Style <see cref="XElement"/>.</param>
    /// <returns>Parsed <see cref="Alignment"/> if exists, otherwise null.</returns>
    /// <exception cref="ArgumentException">Thrown when there are multiple tags that conflict with values that are only expected to have one tag.</exception>
    private static Alignment? ReadAlignment(XElement style)
    {
        var alignmentTags = style
            .Elements(s_alignment);

        // The count check comes before Select, so FirstOrDefault yields the only Alignment, or
        // null when there is none.
        if (alignmentTags.Count() > 1)
        {
            throw new ArgumentException("There can only be 1 Alignment tag per Style.");
        }

        // Elements is lazy and is enumerated again here, after Count() has already walked it once.
        return alignmentTags
            .Select(Alignment.Read)
            .FirstOrDefault();
    }

    /// <summary>
    /// Reads a <see cref="XElement"/> tag into an <see cref="IEnumerable{Border}"/>.
    /// </summary>
    /// <param name="style">Style <see cref="XElement"/>.</param>
    /// <returns>Parsed <see cref="IEnumerable{Border}"/> if exists, otherwise empty.</returns>
    /// <exception cref="ArgumentException">Thrown when there are multiple tags that conflict with values that are only expected to have one tag.</exception>
    private static ImmutableArray<Border> ReadBorders(XElement style)
    {
        var borderTags = style
            .Elements(s_borders);

        // The count is kept so the element sequence is walked only once more, by First().
        var count = borderTags.Count();
        if (count > 1)
        {
            throw new ArgumentException("There can only be 1 Borders tag per Style tag.");
        }

        // A missing Borders tag gives an empty array rather than a default one, so callers can
        // enumerate it without checking IsDefault.
        return count <= 0 ? [] : Border.ReadBordersTag(borderTags.First());
    }

    /// <summary>
    /// Reads a <see cref="XElement"/> tag into an <see cref="Font"/>.
    /// </summary>
    /// <param name="style">Style <see cref="XElement"/>.</param>
    /// <returns>Parsed <see cref="Font"/> if exists, otherwise null.</returns>
    /// <exception cref="ArgumentException">Thrown when there are multiple tags that conflict with values that are only expected to have one tag.</exception>
    private static Font? ReadFont(XElement style)
    {
        var fontTags = style
            .Elements(s_font);

        // More than one Font tag throws rather than keeping the first, so a conflicting definition
        // is never silently dropped.
        if (fontTags.Count() > 1)
        {
            throw new ArgumentException("There can only be 1 Font tag per Style.");
        }

        return fontTags
            .Select(Font.Read)
            .FirstOrDefault();
    }

    private static string ReadId(XElement style)
    {
        // A missing ID throws here instead of returning null, because the style could not be keyed
        // in the workbook dictionary.
        return style.Attribute(s_id)?.Value ?? throw new ArgumentException("Style element is missing ID attribute.");
    }

    private static KeyValuePair<string, Style> ReadIdStylePair(XElement styleTag)
    {
        var style = ReadStyle(styleTag);

        return KeyValuePair.Create(style.Id, style);
    }

    /// <summary>
    /// Reads a <see cref="XElement"/> tag into an <see cref="Interior"/>.
    /// </summary>
    /// <param name="style">Style <see cref="XElement"/>.</param>
    /// <returns>Parsed <see cref="Interior"/> if exists, otherwise null.</returns>
    /// <exception cref="ArgumentException">Thrown when there are multiple tags that conflict with values that are only expected to have one tag.</exception>
    private static Interior? ReadInterior(XElement style)
    {
        var interiorTags = style
            .Elements(s_interior);

        if (interiorTags.Count() > 1)
        {
            throw new ArgumentException("There can only be 1 Interior tag per Style.");
        }

        return interiorTags
            .Select(Interior.Read)
            .FirstOrDefault();
    }

    private static string? ReadName(XElement style)
    {
        return style.Attribute(s_name)?.Value;
    }

    /// <summary>
    /// Reads a <see cref="XElement"/> tag into an <see cref="NumberFormat"/>.
    /// </summary>
    /// <param name="style">Style <see cref="XElement"/>.</param>
    /// <returns>Parsed <see cref="NumberFormat"/> if exists, otherwise null.</returns>
    /// <exception cref="ArgumentException">Thrown when there are multiple tags that conflict with values that are only expected to have one tag.</exception>
    private static NumberFormat? ReadNumberFormat(XElement style)
    {
        var numberFormatTags = style
            .Elements(s_numberFormat);

        if (numberFormatTags.Count() > 1)
        {
            throw new ArgumentException("There can only be 1 NumberFormat tag per Style.");
        }

        return numberFormatTags
            .Select(NumberFormat.Read)
            .FirstOrDefault();
    }

    private static string? ReadParent(XElement style)
    {
        // Parent is kept as a raw ID. Nothing here checks that a style with that ID exists.
        return style.Attribute(s_parent)?.Value;
    }

    /// <summary>
    /// Read a <see cref="XElement"/> tag into an <see cref="Style"/>.
    /// </summary>
    /// <param name="style">Style <see cref="XElement"/>.</param>
    /// <returns>Parsed <see cref="Style"/>.</returns>
    /// <exception cref="ArgumentException">Thrown when <paramref name="style"/> is not a Style tag.</exception>
    /// <exception cref="ArgumentException">Thrown when there are multiple tags that conflict with values that are only expected to have one tag.</exception>
    private static Style ReadStyle(XElement style)
    {
        if (style.Name != s_style)
        {
            throw new ArgumentException("Can only parse Style XElement types.");
        }

        // ID is read first, so a style without one fails before any child tag is parsed. Each
        // child reader throws on a duplicated tag.
        var id = ReadId(style);
        var name = ReadName(style);
        var parent = ReadParent(style);
        var numberFormat = ReadNumberFormat(style);
        var font = ReadFont(style);
        var alignment = ReadAlignment(style);
        var borders = ReadBorders(style);
        var interior = ReadInterior(style);

        return new(id, name, parent, numberFormat, font, alignment, borders, interior);
    }
}
