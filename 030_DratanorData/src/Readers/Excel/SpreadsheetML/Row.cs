/*
 * Builds an immutable Row from a SpreadsheetML Row element. Read checks the element name, parses
 * its optional attributes with a default for each one that is absent, then reads the row's Cell
 * children in document order. Positions are 1-based and carried forward: the caller passes the
 * index the row gets when it has no Index attribute, and ReadCellTags does the same for cells,
 * handing Cell.Read a running expected column. A malformed number or flag in any attribute throws
 * and aborts the whole row.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    /// <summary>
    /// Defines presentation properties that apply to a particular row in a spreadsheet or a set of consecutive rows that belong to an autofilter or single list object. Within the Worksheet scope, the Row element is contained by the Table element. Within an AutoFilter or List Range scope, the Row element is child of the dbQueryTables element.
    /// </summary>
    public sealed class Row
    {
        public Row(
            String? caption,
            String? styleId,
            Double? width,
            Boolean autoFitWidth,
            Boolean hidden,
            UInt64 index,
            UInt64 span,
            ImmutableArray<Cell> cells)
        {
            this.Caption = caption;
            this.StyleId = styleId;
            this.Width = width;
            this.AutoFitWidth = autoFitWidth;
            this.Hidden = hidden;
            this.Cells = cells;
            this.Index = index;
            this.Span = span;
        }

        private ImmutableArray<Cell> Cells { get; }
        public Boolean AutoFitWidth { get; }
        public String? Caption { get; }
        public Boolean Hidden { get; }
        public UInt64 Index { get; }
        public UInt64 Span { get; }
        public String? StyleId { get; }
        public Double? Width { get; }

        private static ImmutableArray<Cell> ReadCellTags(XElement row)
        {
            var cellTags = row.Elements(s_cell).ToArray();
            var length = cellTags.Length;
            var builder = ImmutableArray.CreateBuilder<Cell>(length);

            // The running position passed to Cell.Read starts at column 1 and moves past each
            // cell's merged span: a cell with Index 3 and MergeAcross 2 sets the next expected
            // position to 3 + 1 + 2 = 6.
            var expectedIndex = 1UL;

            for (var i = 0; i < length; i++)
            {
                var readCell = Cell.Read(cellTags[i], expectedIndex);
                expectedIndex = readCell.Index + 1 + readCell.MergeAcross;
                builder.Add(readCell);
            }
            return builder.ToImmutable();
        }

        /// <summary>
        /// expectedIndex becomes the row's Index only when the element has no Index attribute; an
        /// explicit value replaces it even if it jumps backwards or forwards.
        /// </summary>
        public static Row Read(XElement row, UInt64 expectedIndex)
        {
            if (row.Name != s_row)
            {
                throw new ArgumentException("Can only parse Row XElement types.");
            }

            var caption = row.Attribute(s_caption)?.Value;
            var styleId = row.Attribute(s_styleId)?.Value;
            var height = row.Attribute(s_height)?.Value;
            var autoFitHeight = row.Attribute(s_autoFitHeight)?.Value;
            var hidden = row.Attribute(s_hidden)?.Value;
            var index = row.Attribute(s_index)?.Value;
            var span = row.Attribute(s_span)?.Value;

            var width = default(Double?);
            if (height != null)
            {
                // The Height attribute is parsed with the invariant culture, so "15.75" reads the
                // same on every machine, and it is stored as the Width value.
                width = Double.Parse(height, System.Globalization.CultureInfo.InvariantCulture);
            }

            // AutoFitWidth defaults to true when AutoFitHeight is absent; when present, only the
            // integer 1 gives true, and a non-integer such as "True" throws FormatException.
            var autoFit = true;
            if (autoFitHeight != null)
            {
                autoFit = Int32.Parse(autoFitHeight) == 1;
            }

            var isHidden = false;
            if (hidden != null)
            {
                // Hidden is normally the integer 1 or 0; a value like "True" or "False" is still
                // read by Boolean.Parse.
                isHidden = Int32.TryParse(hidden, out var hiddenValue) ? hiddenValue == 1 : Boolean.Parse(hidden);
            }

            var trueIndex = expectedIndex;
            if (index != null)
            {
                // A negative or non-numeric Index throws OverflowException or FormatException from
                // UInt64.Parse.
                trueIndex = UInt64.Parse(index);
            }

            // Span 0 means the row covers only its own position; the Table adds Span when
            // computing where the next row falls.
            var trueSpan = 0UL;
            if (span != null)
            {
                trueSpan = UInt64.Parse(span);
            }

            var cellTags = ReadCellTags(row);

            return new Row(caption, styleId, width, autoFit, isHidden, trueIndex, trueSpan, cellTags);
        }

        private static readonly XName s_autoFitHeight = XName.Get("AutoFitHeight", NameSpace.SPREADSHEET);
        private static readonly XName s_caption = XName.Get("Caption", NameSpace.SPREADSHEET);
        private static readonly XName s_cell = XName.Get("Cell", NameSpace.SPREADSHEET);
        private static readonly XName s_height = XName.Get("Height", NameSpace.SPREADSHEET);
        private static readonly XName s_hidden = XName.Get("Hidden", NameSpace.SPREADSHEET);
        private static readonly XName s_index = XName.Get("Index", NameSpace.SPREADSHEET);
        private static readonly XName s_row = XName.Get("Row", NameSpace.SPREADSHEET);
        private static readonly XName s_span = XName.Get("Span", NameSpace.SPREADSHEET);
        private static readonly XName s_styleId = XName.Get("StyleID", NameSpace.SPREADSHEET);
    }
}
