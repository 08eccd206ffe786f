/*
 * Turns a Borders element into an immutable array of Border values, one for each child Border
 * element, in document order; ReadBordersTag calls ReadBorder for each child. Position is
 * required, while line style and weight are optional and stay null when absent. Color falls back
 * to black, or goes through ColorConverter when present.
 */
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    public sealed class Border
    {
        private static readonly XName s_border = XName.Get("Border", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_borders = XName.Get("Borders", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_color = XName.Get("Color", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_lineStyle = XName.Get("LineStyle", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_position = XName.Get("Position", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_weight = XName.Get("Weight", "urn:schemas-microsoft-com:office:spreadsheet");

        public Border(Position position, LineStyle? lineStyle, int? weight, Color color)
        {
            Position = position;
            LineStyle = lineStyle;
            Weight = weight;
            Color = color;
        }

        public Color Color { get; }

        public LineStyle? LineStyle { get; }

        public Position Position { get; }

        public int? Weight { get; }

        /// <summary>
        /// Position must be present: without it, Attribute returns null and reading Value throws
        /// before any parsing happens.
        /// </summary>
        public static Border ReadBorder(XElement border)
        {
            if (border.Name != s_border)
            {
                throw new System.ArgumentException("Can only parse Border XElement types.");
            }

            var positionStr = border.Attribute(s_position).Value;
            var lineStyle = border.Attribute(s_lineStyle)?.Value;
            var weight = border.Attribute(s_weight)?.Value;
            var color = border.Attribute(s_color)?.Value;

            var position = (Position)System.Enum.Parse(typeof(Position), positionStr);
            var ls = lineStyle != null ? (LineStyle?)System.Enum.Parse(typeof(LineStyle), lineStyle) : null;
            int? w = weight != null ? int.Parse(weight) : null;
            // Black is the result both when Color is absent and when ColorConverter reads
            // "Automatic".
            var c = Color.Black;
            if (color != null)
            {
                c = ColorConverter.Parse(color);
            }

            return new Border(position, ls, w, c);
        }

        /// <summary>
        /// Children with other names are skipped by Elements(s_border), and an empty Borders
        /// element gives an empty array. A single malformed Border child makes the whole call
        /// throw.
        /// </summary>
        public static ImmutableArray<Border> ReadBordersTag(XElement bordersTag)
        {
            if (bordersTag.Name != s_borders)
            {
                throw new System.ArgumentException("Can only parse Borders XElement types.");
            }

            return bordersTag.Elements(s_border)
                             .Select(x => ReadBorder(x))
                             .ToImmutableArray();
        }
    }
}
