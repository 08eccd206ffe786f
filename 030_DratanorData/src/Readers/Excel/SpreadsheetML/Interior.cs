/*
 * Reads an Interior element, a cell's fill, into a fill color, an optional pattern and a pattern
 * color. Both colors default to black when absent, and ColorConverter also maps "Automatic" to
 * black. The pattern stays null when absent.
 */
using System.Drawing;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    public sealed class Interior
    {
        private static readonly XName s_color = XName.Get("Color", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_patternColor = XName.Get("PatternColor", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_pattern = XName.Get("Pattern", "urn:schemas-microsoft-com:office:spreadsheet");

        public Interior(Color color, Pattern? solid, Color patternColor)
        {
            Color = color;
            Solid = solid;
            PatternColor = patternColor;
        }

        public Color Color { get; }

        public Color PatternColor { get; }

        public Pattern? Solid { get; }

        public static Interior Read(XElement interior)
        {
            var colorStr = interior.Attribute(s_color)?.Value;
            var patternStr = interior.Attribute(s_pattern)?.Value;
            var patternColorStr = interior.Attribute(s_patternColor)?.Value;

            Color color = Color.Black;
            if (colorStr != null) { color = ColorConverter.Parse(colorStr); }
            // Pattern text must match a Pattern member name exactly, including case, and the
            // parsed value is stored in the property named Solid.
            Pattern? pattern = patternStr != null ? (Pattern?)System.Enum.Parse(typeof(Pattern), patternStr) : null;

            // PatternColor is converted separately from Color, so each one falls back to black on
            // its own.
            Color patternColor = Color.Black;
            if(patternColorStr != null) { patternColor = ColorConverter.Parse(patternColorStr); }
            return new Interior(color, pattern, patternColor);
        }
    }
}
