/*
 * Parses a worksheet's Table element into an immutable Table. Read checks the element name,
 * converts the optional sizing and style attributes, then reads the Column children and the Row
 * children as two separate sequences. Both sequences assign 1-based positions the same way: each
 * child reader is passed the position that follows the previous item's index plus its Span, so
 * rows and columns without an Index attribute fall in after the ones before them. Absent
 * attributes stay null; a malformed one throws and aborts the read.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    /// <summary>
    /// Defines row and column properties specific to only the Microsoft Excel Table (Worksheet) component.
    /// </summary>
    public sealed class Table
    {
        public Table(
            Int32? expandedColumnCount,
            Int32? expandedRowCount,
            Double? defaultColumnWidth,
            Double? defaltRowHeight,
            String? styleID,
            ImmutableArray<Column> columns,
            ImmutableArray<Row> rows)
        {
            this.ExpandedColumnCount = expandedColumnCount;
            this.ExpandedRowCount = expandedRowCount;
            this.DefaultColumnWidth = defaultColumnWidth;
            this.DefaltRowHeight = defaltRowHeight;
            this.StyleID = styleID;
            this.Columns = columns;
            this.Rows = rows;
        }

        public ImmutableArray<Column> Columns { get; }
        public Double? DefaltRowHeight { get; }
        public Double? DefaultColumnWidth { get; }
        public Int32? ExpandedColumnCount { get; }
        public Int32? ExpandedRowCount { get; }
        public ImmutableArray<Row> Rows { get; }
        public String? StyleID { get; }

        private static ImmutableArray<Column> ReadColumns(XElement table)
        {
            var columnTags = table.Elements(s_column).ToArray();
            var length = columnTags.Length;
            var builder = ImmutableArray.CreateBuilder<Column>(length);

            // Columns start at position 1; a column that reports Index 2 and Span 3 covers columns
            // 2 to 5, so the next column is expected at 2 + 1 + 3 = 6.
            var expectedIndex = 1UL;

            for (var i = 0; i < length; i++)
            {
                var readColumn = Column.Read(columnTags[i], expectedIndex);
                expectedIndex = readColumn.Index + 1 + readColumn.Span;
                builder.Add(readColumn);
            }
            return builder.ToImmutable();
        }

        private static ImmutableArray<Row> ReadRows(XElement table)
        {
            var rowTags = table.Elements(s_row).ToArray();
            var length = rowTags.Length;
            var builder = ImmutableArray.CreateBuilder<Row>(length);

            // Rows keep their own counter, independent of the columns: a first row with no Index
            // gets 1, and a row at Index 4 with Span 1 sends the next one to 4 + 1 + 1 = 6.
            var expectedIndex = 1UL;

            for (var i = 0; i < length; i++)
            {
                var readRow = Row.Read(rowTags[i], expectedIndex);
                expectedIndex = readRow.Index + 1 + readRow.Span;
                builder.Add(readRow);
            }
            return builder.ToImmutable();
        }

        public static Table Read(XElement table)
        {
            if (table.Name != s_table)
            {
                throw new ArgumentException("Can only parse Table XElement types.");
            }

            var expandedColumnCount = table.Attribute(s_expandedColumnCount)?.Value;
            var expandedRowCount = table.Attribute(s_expandedRowCount)?.Value;
            var defaultRowHeight = table.Attribute(s_defaultRowHeight)?.Value;
            var defaultColumnWidth = table.Attribute(s_defaultColumnWidth)?.Value;
            // StyleID is kept as raw text and is not looked up among the workbook's styles here.
            var styleId = table.Attribute(s_styleId)?.Value;

            // ExpandedColumnCount and ExpandedRowCount are kept as read; they are not checked
            // against the number of Column or Row elements actually present.
            var realExpandedColumnCount = default(Int32?);
            if (expandedColumnCount != null)
            {
                // Int32.Parse uses the current culture; Double.Parse uses the invariant culture, so a
                // decimal separator in the file is read the same way on every machine.
                realExpandedColumnCount = Int32.Parse(expandedColumnCount);
            }

            var realExpandedRow = default(Int32?);
            if (expandedRowCount != null)
            {
                realExpandedRow = Int32.Parse(expandedRowCount);
            }

            var realDefaultColumnWidth = default(Double?);
            if (defaultColumnWidth != null)
            {
                // Widths and heights are parsed as Double so fractional values such as "13.5" keep
                // their decimals.
                realDefaultColumnWidth = Double.Parse(defaultColumnWidth, CultureInfo.InvariantCulture);
            }

            var realDefaultRowHeight = default(Double?);
            if (defaultRowHeight != null)
            {
                realDefaultRowHeight = Double.Parse(defaultRowHeight, CultureInfo.InvariantCulture);
            }

            // Columns are read before rows; either step throws on the first malformed child, so no
            // partial Table is returned.
            var columns = ReadColumns(table);
            var rows = ReadRows(table);

            return new Table(realExpandedColumnCount, realExpandedRow, realDefaultColumnWidth, realDefaultRowHeight, styleId, columns, rows);
        }

        private static readonly XName s_column = XName.Get("Column", NameSpace.SPREADSHEET);
        private static readonly XName s_defaultColumnWidth = XName.Get("DefaultColumnWidth", NameSpace.SPREADSHEET);
        private static readonly XName s_defaultRowHeight = XName.Get("DefaultRowHeight", NameSpace.SPREADSHEET);
        private static readonly XName s_expandedColumnCount = XName.Get("ExpandedColumnCount", NameSpace.SPREADSHEET);
        private static readonly XName s_expandedRowCount = XName.Get("ExpandedRowCount", NameSpace.SPREADSHEET);
        private static readonly XName s_row = XName.Get("Row", NameSpace.SPREADSHEET);
        private static readonly XName s_styleId = XName.Get("StyleID", NameSpace.SPREADSHEET);
        private static readonly XName s_table = XName.Get("Table", NameSpace.SPREADSHEET);
    }
}
