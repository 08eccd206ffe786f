/*
 * Reads a Font element into an immutable set of character-formatting values. Read converts each
 * attribute that is present and passes the results to the constructor, which substitutes "Arial"
 * when no FontName was given. When absent, the flags default to false and color to black, while
 * size, underline and vertical alignment stay null.
 */
using System.Drawing;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    public sealed class Font
    {
        private static readonly XName s_bold = XName.Get("Bold", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_color = XName.Get("Color", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_family = XName.Get("Family", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_fontName = XName.Get("FontName", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_font = XName.Get("Font", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_italic = XName.Get("Italic", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_size = XName.Get("Size", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_strikeThrough = XName.Get("StrikeThrough", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_underline = XName.Get("Underline", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_verticalAlign = XName.Get("VerticalAlign", "urn:schemas-microsoft-com:office:spreadsheet");

        /// <summary>
        /// The fallback font name is applied here, so it covers direct construction as well as
        /// Read; Family is stored as given and may be null.
        /// </summary>
        public Font(string fontName, string family, double? size, Color color, bool bold, bool italic, bool strikeThrough, Underline? underline, VerticalAlign? verticalAlign)
        {
            FontName = fontName ?? "Arial";
            Family = family;
            Size = size;
            Color = color;
            Bold = bold;
            Italic = italic;
            StrikeThrough = strikeThrough;
            Underline = underline;
            VerticalAlign = verticalAlign;
        }

        public bool Bold { get; }

        public Color Color { get; }

        public string Family { get; }

        public string FontName { get; }

        public bool Italic { get; }

        public double? Size { get; }

        public bool StrikeThrough { get; }

        public Underline? Underline { get; }

        public VerticalAlign? VerticalAlign { get; }

        /// <summary>
        /// Throws ArgumentException for an element of any other name. A present attribute with a
        /// malformed value makes its Parse call throw rather than fall back to the default.
        /// </summary>
        public static Font Read(XElement font)
        {
            if(font.Name != s_font)
            {
                throw new System.ArgumentException("Can only parse Font XElement types.");
            }

            var fontName = font.Attribute(s_fontName)?.Value;
            var family = font.Attribute(s_family)?.Value;
            var size = font.Attribute(s_size)?.Value;
            var color = font.Attribute(s_color)?.Value;
            var bold = font.Attribute(s_bold)?.Value;
            var italic = font.Attribute(s_italic)?.Value;
            var strikeThrough = font.Attribute(s_strikeThrough)?.Value;
            var underline = font.Attribute(s_underline)?.Value;
            var verticalAlign = font.Attribute(s_verticalAlign)?.Value;

            double? s = null;
            // Size is parsed with the invariant culture; an absent Size stays null rather than
            // taking a point size.
            if(size != null) { s = double.Parse(size, System.Globalization.CultureInfo.InvariantCulture); }
            Color c = Color.Black;
            // Color text goes through ColorConverter, so "Automatic" also ends up black.
            if(color != null) { c = ColorConverter.Parse(color); }
            bool b = false;
            // Each flag is an integer in which only 1 means on: Bold="1" gives true, Bold="0"
            // gives false, and Bold="true" throws a FormatException.
            if(bold != null) { b = (int.Parse(bold) == 1);  }
            bool i = false;
            if(italic != null) { i = (int.Parse(italic) == 1);  }
            bool st = false;
            if(strikeThrough != null) { st = (int.Parse(strikeThrough) == 1);  }

            // These stay null rather than defaulting to an enum member, so an absent attribute is
            // distinct from any explicit setting.
            Underline? u = null;
            VerticalAlign? va = null;

            // The text must match a member name of the respective enum exactly, including case; an
            // unknown name throws ArgumentException.
            if (underline != null) { u = (Underline?)System.Enum.Parse(typeof(Underline), underline); }
            if (verticalAlign != null) { va = (VerticalAlign?)System.Enum.Parse(typeof(VerticalAlign), verticalAlign); }

            return new Font(fontName, family, s, c, b, i, st, u, va);
        }
    }
}
