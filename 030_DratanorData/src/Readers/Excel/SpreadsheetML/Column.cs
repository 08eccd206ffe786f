/*
 * Reads a Column element into an immutable description of a column's caption, style, width,
 * visibility, position and span. As with Cell, the caller passes the index it expects and an Index
 * attribute overrides it. Absent attributes take defaults: width null, auto-fit true, hidden false
 * and span 0.
 */
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    public sealed class Column
    {
        private static readonly XName s_autoFitWidth = XName.Get("AutoFitWidth", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_caption = XName.Get("Caption", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_column = XName.Get("Column", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_hidden = XName.Get("Hidden", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_index = XName.Get("Index", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_span = XName.Get("Span", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_styleId = XName.Get("StyleID", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_width = XName.Get("Width", "urn:schemas-microsoft-com:office:spreadsheet");

        public Column(string caption, string styleId, double? width, bool autoFitWidth, bool hidden, ulong index, ulong span)
        {
            Caption = caption;
            StyleId = styleId;
            Width = width;
            AutoFitWidth = autoFitWidth;
            Hidden = hidden;
            Index = index;
            Span = span;
        }

        public bool AutoFitWidth { get; }

        public string Caption { get; }

        public bool Hidden { get; }

        public ulong Index { get; }

        public ulong Span { get; }

        public string StyleId { get; }

        public double? Width { get; }

        /// <summary>
        /// expectedIndex fills Index only when the attribute is absent; for example, expectedIndex
        /// 2 with Index="5" gives 5.
        /// </summary>
        public static Column Read(XElement column, ulong expectedIndex)
        {
            if (column.Name != s_column)
            {
                throw new System.ArgumentException("Can only parse Column XElement types.");
            }

            var captionStr = column.Attribute(s_caption)?.Value;
            var styleIdStr = column.Attribute(s_styleId)?.Value;
            var widthStr = column.Attribute(s_width)?.Value;
            var autoFitWidthStr = column.Attribute(s_autoFitWidth)?.Value;
            var hiddenStr = column.Attribute(s_hidden)?.Value;
            var indexStr = column.Attribute(s_index)?.Value;
            var spanStr = column.Attribute(s_span)?.Value;

            double? w = null;
            // Width is parsed with the invariant culture, so "48.75" reads the same whatever the
            // machine's decimal separator; an absent width stays null.
            if (widthStr != null) { w = double.Parse(widthStr, System.Globalization.CultureInfo.InvariantCulture); }
            // Auto-fit defaults to true and is turned off only by an explicit integer other than
            // 1, such as AutoFitWidth="0".
            bool autoFit = true;
            if (autoFitWidthStr != null)
            {
                autoFit = int.Parse(autoFitWidthStr) == 1;
            }
            bool hidden = false;
            if (hiddenStr != null)
            {
                // Hidden becomes true only for "1"; a non-integer value throws a FormatException.
                hidden = int.Parse(hiddenStr) == 1;
            }

            ulong i = expectedIndex;
            if (indexStr != null) { i = ulong.Parse(indexStr); }

            // Read stores the span as parsed, with 0 when the attribute is absent.
            ulong span = 0;
            if (spanStr != null) { span = ulong.Parse(spanStr); }

            return new Column(captionStr, styleIdStr, w, autoFit, hidden, i, span);
        }
    }
}
