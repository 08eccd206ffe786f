using System.Collections.Immutable;
using System.Xml.Linq;
using Dratanor.Foundation;

namespace Dratanor.SpreadsheetML;

/// <summary>
/// Represents a SpreadsheetML row element.
/// </summary>
/// <param name="caption"><c>Caption</c> attribute.</param>
/// <param name="styleId"><c>StyleID</c> attribute.</param>
/// <param name="width"><c>Height</c> attribute.</param>
/// <param name="autoFitWidth"><c>AutoFitHeight</c> attribute.</param>
/// <param name="hidden"><c>Hidden</c> attribute.</param>
/// <param name="index"><c>Index</c> attribute.</param>
/// <param name="span"><c>Span</c> attribute.</param>
/// <param name="cells">Cell tags.</param>
public sealed class Row(
    string? caption,
    Maybe<string> styleId,
    double? width,
    bool autoFitWidth,
    bool hidden,
    ulong index,
    ulong span,
    ImmutableArray<ICell> cells) : IRow
{
    /// <summary>
    /// Every name is qualified with the spreadsheet namespace, so elements or attributes with the
    /// same local name in another namespace are not matched.
    /// </summary>
    private static readonly XName s_autoFitHeight = XName.Get("AutoFitHeight", Utilities.SpreadsheetNamespace);
    private static readonly XName s_caption = XName.Get("Caption", Utilities.SpreadsheetNamespace);
    private static readonly XName s_cell = XName.Get("Cell", Utilities.SpreadsheetNamespace);
    private static readonly XName s_height = XName.Get("Height", Utilities.SpreadsheetNamespace);
    private static readonly XName s_hidden = XName.Get("Hidden", Utilities.SpreadsheetNamespace);
    private static readonly XName s_index = XName.Get("Index", Utilities.SpreadsheetNamespace);
    private static readonly XName s_row = XName.Get("Row", Utilities.SpreadsheetNamespace);
    private static readonly XName s_span = XName.Get("Span", Utilities.SpreadsheetNamespace);
    private static readonly XName s_styleId = XName.Get("StyleID", Utilities.SpreadsheetNamespace);

    /// <summary>
    /// Read a <see cref="XElement"/> as a <see cref="Row"/>.
    /// </summary>
    /// <param name="row"><see cref="Row"/> <see cref="XElement"/>.</param>
    /// <param name="expectedIndex">Index that this <see cref="Row"/> should be at.</param>
    /// <returns>Parsed <see cref="Row"/>.</returns>
    /// <exception cref="ArgumentException">Thrown when <paramref name="row"/> is not a <see cref="Row"/>.</exception>
    public static Row Read(XElement row, ulong expectedIndex)
    {
        // XName equality includes the namespace, so a Row element in any other namespace is
        // rejected here too.
        if (row.Name != s_row)
        {
            throw new ArgumentException("Can only parse Row XElement types.");
        }

        var caption = row.Attribute(s_caption)?.Value;
        Maybe<string> styleId = row.Attribute(s_styleId)?.Value;
        var width = row.Attribute(s_height)?.ValueAsDouble();
        // A missing AutoFitHeight counts as on. Only the integer 1 means on, so 0, 2 or -1 all
        // read as off.
        var autoFitWidth = (row.Attribute(s_autoFitHeight)?.ValueAsInt32() ?? 1) == 1;
        var hidden = row.Attribute(s_hidden)?.ValueAsBool() ?? false;
        // A missing Index falls back to the position the caller worked out from the previous row
        // and its span.
        var index = row.Attribute(s_index)?.ValueAsUInt64() ?? expectedIndex;
        // A span of 0 means the row covers only itself.
        var span = row.Attribute(s_span)?.ValueAsUInt64() ?? 0;
        var cells = ReadCellTags(row);

        return new(caption, styleId, width, autoFitWidth, hidden, index, span, cells);
    }

    /// <summary>
    /// Whether the height of this row is automatically fit to its contents.
    /// </summary>
    public bool AutoFitWidth => autoFitWidth;

    /// <summary>
    /// Caption for this row, to be used instead of notes when drawing controls.
    /// </summary>
    public string? Caption => caption;

    /// <summary>
    /// Cells within this row.
    /// </summary>
    public ImmutableArray<ICell> Cells => cells;

    /// <summary>
    /// Whether this row should be hidden.
    /// </summary>
    public bool Hidden => hidden;

    /// <summary>
    /// Index of this row within the worksheet.
    /// </summary>
    public ulong Index => index;

    /// <summary>
    /// Number of additional rows that this row spans.
    /// </summary>
    public ulong Span => span;

    /// <summary>
    /// Style identifier for this row.
    /// </summary>
    public Maybe<string> StyleId => styleId;

    /// <summary>
    /// Height of this row in points.
    /// </summary>
    public double? Width => width;

    /// <summary>
    /// Cells are read in document order. A cell without its own Index goes in the column just after
    /// the previous cell's merged range.
    /// </summary>
    private static ImmutableArray<ICell> ReadCellTags(XElement row)
    {
        var cellTags = row.Elements(s_cell).ToArray();
        var cellCount = cellTags.Length;
        // The capacity is the exact cell count, because MoveToImmutable throws unless Count equals
        // Capacity.
        var cells = ImmutableArray.CreateBuilder<ICell>(cellCount);

        // Columns within a row are 1-based, so the first cell without an Index goes in column 1.
        var previousIndex = 1UL;
        for (var i = 0; i < cellCount; i++)
        {
            var rawCell = Cell.Read(cellTags[i], previousIndex);
            // A cell at column 3 with MergeAcross 2 covers columns 3 to 5, so the next cell
            // without an Index goes in column 6.
            previousIndex = rawCell.Index + 1UL + rawCell.MergeAcross;

            cells.Add(rawCell);
        }

        return cells.MoveToImmutable();
    }
}
