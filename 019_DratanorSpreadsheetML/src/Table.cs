using System.Collections.Immutable;
using System.Xml.Linq;

namespace Dratanor.SpreadsheetML;

/// <summary>
/// Represents a SpreadsheetML table.
/// </summary>
/// <param name="expandedColumnCount"><c>ExpandedColumnCount</c> attribute.</param>
/// <param name="expandedRowCount"><c>ExpandedRowCount</c> attribute.</param>
/// <param name="defaultColumnWidth"><c>DefaultColumnWidth</c> attribute.</param>
/// <param name="defaultRowHeight"><c>DefaultRowHeight</c> attribute.</param>
/// <param name="styleID"><c>StyleID</c> attribute.</param>
/// <param name="columns">Column tags.</param>
/// <param name="rows">Row tags.</param>
public sealed class Table(
    int? expandedColumnCount,
    int? expandedRowCount,
    double? defaultColumnWidth,
    double? defaultRowHeight,
    string? styleID,
    ImmutableArray<IColumn> columns,
    ImmutableArray<IRow> rows) : ITable
{
    private static readonly XName s_column = XName.Get("Column", Utilities.SpreadsheetNamespace);
    private static readonly XName s_defaultColumnWidth = XName.Get("DefaultColumnWidth", Utilities.SpreadsheetNamespace);
    private static readonly XName s_defaultRowHeight = XName.Get("DefaultRowHeight", Utilities.SpreadsheetNamespace);
    private static readonly XName s_expandedColumnCount = XName.Get("ExpandedColumnCount", Utilities.SpreadsheetNamespace);
    private static readonly XName s_expandedRowCount = XName.Get("ExpandedRowCount", Utilities.SpreadsheetNamespace);
    private static readonly XName s_row = XName.Get("Row", Utilities.SpreadsheetNamespace);
    private static readonly XName s_styleId = XName.Get("StyleID", Utilities.SpreadsheetNamespace);
    private static readonly XName s_table = XName.Get("Table", Utilities.SpreadsheetNamespace);

    /// <summary>
    /// Read a <see cref="XElement"/> as a <see cref="Table"/>.
    /// </summary>
    /// <param name="table"><see cref="Table"/> <see cref="XElement"/>.</param>
    /// <returns>Parsed <see cref="Table"/>.</returns>
    /// <exception cref="ArgumentException">Thrown when <paramref name="table"/> is not a <see cref="Table"/>.</exception>
    public static Table Read(XElement table)
    {
        // The name check includes the spreadsheet namespace.
        if (table.Name != s_table)
        {
            throw new ArgumentException("Can only parse Table XElement types.");
        }

        var styleID = table.Attribute(s_styleId)?.Value;
        var expandedColumnCount = table.Attribute(s_expandedColumnCount)?.ValueAsInt32();
        var expandedRowCount = table.Attribute(s_expandedRowCount)?.ValueAsInt32();
        var defaultColumnWidth = table.Attribute(s_defaultColumnWidth)?.ValueAsDouble();
        var defaultRowHeight = table.Attribute(s_defaultRowHeight)?.ValueAsDouble();
        // Columns and rows are numbered independently, and each sequence starts at 1.
        var columns = ReadColumns(table);
        var rows = ReadRows(table);

        return new(expandedColumnCount, expandedRowCount, defaultColumnWidth, defaultRowHeight, styleID, columns, rows);
    }

    /// <summary>
    /// An immutable ordered collection of <see cref="IColumn"/> tags.
    /// </summary>
    public ImmutableArray<IColumn> Columns => columns;

    /// <summary>
    /// Default width in points of each column within this table.
    /// Can be overridden <see cref="IColumn"/> with <c>Width</c> attribute.
    /// </summary>
    public double? DefaultColumnWidth => defaultColumnWidth;

    /// <summary>
    /// Default height in points of each row within this table.
    /// Can be overridden <see cref="IRow"/> with <c>Height</c> attribute.
    /// </summary>
    public double? DefaultRowHeight => defaultRowHeight;

    /// <summary>
    /// Internal Excel column count used for the worksheet where this table is located.
    /// </summary>
    public int? ExpandedColumnCount => expandedColumnCount;

    /// <summary>
    /// Internal Excel row count used for the worksheet where this table is located.
    /// </summary>
    public int? ExpandedRowCount => expandedRowCount;

    /// <summary>
    /// An immutable ordered collection of <see cref="IRow"/> tags.
    /// </summary>
    public ImmutableArray<IRow> Rows => rows;

    /// <summary>
    /// Identifier for a style to be applied to this table and all of its cells.
    /// </summary>
    public string? StyleID => styleID;

    /// <summary>
    /// Reads a <see cref="XElement"/> tag into an <see cref="IEnumerable{Column}"/>.
    /// </summary>
    /// <param name="table">Table <see cref="XElement"/>.</param>
    /// <returns>Parsed <see cref="IEnumerable{IColumn}"/>.</returns>
    private static ImmutableArray<IColumn> ReadColumns(XElement table)
    {
        var columnTags = table.Elements(s_column).ToArray();
        var columnCount = columnTags.Length;
        // The builder capacity equals the tag count, which MoveToImmutable requires; otherwise it
        // throws.
        var columns = ImmutableArray.CreateBuilder<IColumn>(columnCount);

        // Column indices are 1-based. A first Column without an Index is column 1.
        var previousIndex = 1UL;
        for (var i = 0; i < columnCount; i++)
        {
            var rawColumn = Column.Read(columnTags[i], previousIndex);
            // Span counts extra columns. Index 2 with Span 3 covers columns 2 to 5, so the next
            // column without an Index is 6.
            previousIndex = rawColumn.Index + 1UL + rawColumn.Span;

            columns.Add(rawColumn);
        }

        return columns.MoveToImmutable();
    }

    /// <summary>
    /// Reads a <see cref="XElement"/> tag into an <see cref="IEnumerable{Row}"/>.
    /// </summary>
    /// <param name="table">Table <see cref="XElement"/>.</param>
    /// <returns>Parsed <see cref="IEnumerable{Row}"/>.</returns>
    private static ImmutableArray<IRow> ReadRows(XElement table)
    {
        var rowTags = table.Elements(s_row).ToArray();
        var rowCount = rowTags.Length;
        // As with columns, the capacity must equal the row count for MoveToImmutable.
        var rows = ImmutableArray.CreateBuilder<IRow>(rowCount);

        var previousIndex = 1UL;
        for (var i = 0; i < rowCount; i++)
        {
            var rawRow = Row.Read(rowTags[i], previousIndex);
            // Row Index 4 with Span 1 covers rows 4 and 5, so the next row without an Index
            // becomes 6.
            previousIndex = rawRow.Index + 1UL + rawRow.Span;

            rows.Add(rawRow);
        }

        return rows.MoveToImmutable();
    }
}
