/*
 * Reads one Alignment element of the spreadsheet XML namespace into an immutable value whose
 * settings are all nullable, so an attribute missing from the XML stays distinct from an explicit
 * value. Read checks the element name and takes each attribute's raw text. It then converts only
 * the attributes that are present and passes all six results to the constructor; the static name
 * table is the only shared state.
 */
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    public sealed class Alignment
    {
        /// <summary>
        /// Each name carries the namespace URI, so an attribute matches only when it is written in
        /// that namespace. An unprefixed attribute with the same local name is in no namespace and
        /// is not found.
        /// </summary>
        private static readonly XName s_alignmentName = XName.Get("Alignment", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_horizontal = XName.Get("Horizontal", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_indent = XName.Get("Indent", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_rotate = XName.Get("Rotate", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_vertical = XName.Get("Vertical", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_verticalText = XName.Get("VerticalText", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_wrapText = XName.Get("WrapText", "urn:schemas-microsoft-com:office:spreadsheet");

        public Alignment(
            Horizontal? horizontalAlignment,
            Vertical? verticalAlignment,
            ulong? indent,
            double? rotation,
            bool? wrapText,
            bool? verticalText)
        {
            HorizontalAlignment = horizontalAlignment;
            VerticalAlignment = verticalAlignment;
            Indent = indent;
            Rotation = rotation;
            WrapText = wrapText;
            VerticalText = verticalText;
        }

        public Horizontal? HorizontalAlignment { get; }

        public ulong? Indent { get; }

        public double? Rotation { get; }

        public Vertical? VerticalAlignment { get; }

        public bool? VerticalText { get; }

        public bool? WrapText { get; }

        /// <summary>
        /// Throws ArgumentException for an element of any other name. An absent attribute becomes
        /// null, but a present attribute with a malformed value makes the matching Parse call throw
        /// instead of being skipped.
        /// </summary>
        public static Alignment Read(XElement alignment)
        {
            if (alignment.Name != s_alignmentName)
            {
                throw new System.ArgumentException("Can only parse Alignment XElement types.");
            }

            var horizontalValue = alignment.Attribute(s_horizontal)?.Value;
            var verticalValue = alignment.Attribute(s_vertical)?.Value;
            var indentValue = alignment.Attribute(s_indent)?.Value;
            var rotateValue = alignment.Attribute(s_rotate)?.Value;
            var verticalTextValue = alignment.Attribute(s_verticalText)?.Value;
            var wrapTextValue = alignment.Attribute(s_wrapText)?.Value;

            bool? verticalText = null;
            if (verticalTextValue != null)
            {
                // The flag is read as an integer and only 1 counts as true: "0" or "2" give false,
                // and "true" throws a FormatException.
                var tmp = int.Parse(verticalTextValue);
                verticalText = tmp == 1;
            }

            bool? wrapText = null;
            if (wrapTextValue != null)
            {
                var tmp = int.Parse(wrapTextValue);
                wrapText = tmp == 1;
            }

            // Enum.Parse matches the text against member names case-sensitively, and an unknown
            // name throws ArgumentException.
            Horizontal? horizontal = horizontalValue != null
                ? (Horizontal?)System.Enum.Parse(typeof(Horizontal), horizontalValue)
                : null;
            Vertical? vertical = verticalValue != null
                ? (Vertical?)System.Enum.Parse(typeof(Vertical), verticalValue)
                : null;
            ulong? indent = null;
            if (indentValue != null) { indent = ulong.Parse(indentValue); }
            double? rotate = null;
            // With the invariant culture, "90.5" parses the same way on machines whose decimal
            // separator is a comma.
            if (rotateValue != null) { rotate = double.Parse(rotateValue, System.Globalization.CultureInfo.InvariantCulture); }

            return new Alignment(horizontal, vertical, indent, rotate, wrapText, verticalText);
        }
    }
}
