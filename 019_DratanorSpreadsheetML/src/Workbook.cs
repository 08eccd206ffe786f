using System.Collections.Immutable;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.SpreadsheetML;

/// <summary>
/// Represents a SpreadsheetML workbook.
/// </summary>
public sealed class Workbook
{
    private static readonly XName s_name = XName.Get("Workbook", Utilities.SpreadsheetNamespace);
    private static readonly XName s_names = XName.Get("Names", Utilities.SpreadsheetNamespace);
    private static readonly XName s_styles = XName.Get("Styles", Utilities.SpreadsheetNamespace);
    private static readonly XName s_worksheet = XName.Get("Worksheet", Utilities.SpreadsheetNamespace);

    /// <summary>
    /// Initializes a new instance of the <see cref="Workbook"/> type.
    /// </summary>
    /// <param name="worksheet">Worksheets.</param>
    /// <param name="names">Named ranges.</param>
    /// <param name="styles">Styles.</param>
    public Workbook(ImmutableArray<Worksheet> worksheet, ImmutableArray<NamedRange> names, ImmutableDictionary<string, Style> styles)
    {
        Names = names;
        Styles = styles;
        Worksheets = worksheet;
    }

    /// <summary>
    /// Gets the named ranges defined within this workbook.
    /// </summary>
    /// <remarks>
    /// <br />If there is no Names XML tag, this will always return <see cref="ImmutableArray.Empty"/>.
    /// </remarks>
    public ImmutableArray<NamedRange> Names { get; }

    /// <summary>
    /// Gets the styles defined within this workbook.
    /// </summary>
    /// <remarks>
    /// <br />If there is no Styles XML tag, this will always return <see cref="ImmutableDictionary.Empty"/>.
    /// </remarks>
    public ImmutableDictionary<string, Style> Styles { get; }

    /// <summary>
    /// Gets the worksheets contained within this workbook.
    /// </summary>
    public ImmutableArray<Worksheet> Worksheets { get; }

    /// <summary>
    /// Reads a <see cref="XElement"/> tag into an <see cref="IEnumerable{NamedRange}"/>.
    /// </summary>
    /// <param name="workbook">Workbook <see cref="XElement"/>.</param>
    /// <returns>Parsed <see cref="IEnumerable{NamedRange}"/>.</returns>
    /// <exception cref="ArgumentException">Thrown when there are multiple tags that conflict with values that are only expected to have one tag.</exception>
    private static ImmutableArray<NamedRange> ReadNamedRanges(XElement workbook)
    {
        var namesTags = workbook
            .Elements(s_names);

        // Count() walks every Names child so that a duplicate is rejected before anything is
        // parsed.
        var count = namesTags.Count();
        if (count > 1)
        {
            throw new ArgumentException("There can only be 1 Names tag per Workbook.");
        }

        // A missing Names tag gives an empty array, not a default one.
        return count <= 0 ? [] : NamedRange.ReadNamesTags(namesTags.First());
    }

    /// <summary>
    /// Reads a <see cref="XElement"/> tag into an <see cref="IEnumerable{Style}"/>.
    /// </summary>
    /// <param name="workbook">Workbook <see cref="XElement"/>.</param>
    /// <returns>Parsed <see cref="IEnumerable{Style}"/>.</returns>
    /// <exception cref="ArgumentException">Thrown when there are multiple tags that conflict with values that are only expected to have one tag.</exception>
    private static ImmutableDictionary<string, Style> ReadStyles(XElement workbook)
    {
        var stylesTags = workbook
            .Elements(s_styles);

        var count = stylesTags.Count();
        if (count > 1)
        {
            throw new ArgumentException("There can only be 1 Styles tag per Workbook.");
        }

        // A missing Styles tag gives the empty dictionary, so lookups simply miss instead of
        // hitting null.
        return count <= 0 ? ImmutableDictionary<string, Style>.Empty : Style.ReadStyleTags(stylesTags.First());
    }

    /// <summary>
    /// Reads a <see cref="XElement"/> tag into an <see cref="IEnumerable{Worksheet}"/>.
    /// </summary>
    /// <param name="workbook">Workbook <see cref="XElement"/>.</param>
    /// <returns>Parsed <see cref="IEnumerable{Worksheet}"/>.</returns>
    /// <exception cref="ArgumentException">Thrown when there is no Worksheet tag.</exception>
    private static ImmutableArray<Worksheet> ReadWorksheets(XElement workbook)
    {
        var worksheetTags = workbook
            .Elements(s_worksheet);

        // A workbook with no Worksheet element is rejected before any sheet is parsed.
        if (!worksheetTags.Any())
        {
            throw new ArgumentException("There must be at least 1 Worksheet tag per Workbook.");
        }

        // Worksheets keep their document order. An error in any one sheet aborts the whole read.
        return worksheetTags
            .Select(Worksheet.Read)
            .ToImmutableArray();
    }

    /// <summary>
    /// Read a <see cref="XElement"/> tag into an <see cref="Workbook"/>.
    /// </summary>
    /// <param name="workbook">Workbook <see cref="XElement"/>.</param>
    /// <returns>Parsed <see cref="Workbook"/>.</returns>
    /// <exception cref="ArgumentException">Thrown when <paramref name="workbook"/> is not a Workbook tag.</exception>
    /// <exception cref="ArgumentException">Thrown when there are multiple tags that conflict with values that are only expected to have one tag.</exception>
    /// <exception cref="KeyNotFoundException">Occurs when a worksheet points to a stylesheet that doesn't exist in this workbook.</exception>
    public static Workbook Read(XElement workbook)
    {
        // The name comparison includes the spreadsheet namespace, so a Workbook element in any
        // other namespace is rejected.
        if (workbook.Name != s_name)
        {
            throw new ArgumentException("Can only parse Worbook XElement types.");
        }

        // Styles and names are read before the worksheets, so a duplicated Styles or Names tag is
        // reported before any worksheet error.
        var styles = ReadStyles(workbook);
        var names = ReadNamedRanges(workbook);

        return new(ReadWorksheets(workbook), names, styles);
    }
}
