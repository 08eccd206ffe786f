/*
 * Parses a SpreadsheetML Styles element into an immutable array of Style objects, one per Style
 * child in document order. ReadStyleTags checks the container name and hands each child to
 * ReadStyle. ReadStyle validates the element name, reads the ID, Name and Parent attributes, then
 * reads each optional child element through its own helper. Every child helper allows zero or one
 * occurrence: zero yields null or an empty border array, and two or more throw ArgumentException,
 * which aborts reading the whole Styles block.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    /// <summary>
    /// Represents a single formatting style that can be applied to the cells in the worksheet.
    /// </summary>
    public sealed class Style
    {
        public Style(
            String id,
            String? name,
            String? parent,
            NumberFormat? numberFormat,
            Font? font,
            Alignment? alignment,
            ImmutableArray<Border> borders,
            Interior? interior)
        {
            // Id is the only required value; a missing ID attribute fails earlier, in ReadId, with
            // a NullReferenceException.
            this.Id = id ?? throw new ArgumentNullException(nameof(id));
            this.Name = name;
            this.NumberFormat = numberFormat;
            this.Font = font;
            // Parent is kept as the raw ID text of another style and is not resolved against the
            // other styles here.
            this.Parent = parent;
            this.Alignment = alignment;
            this.Borders = borders;
            this.Interior = interior;
        }

        public Alignment? Alignment { get; }
        public ImmutableArray<Border> Borders { get; }
        public Font? Font { get; }
        public String Id { get; }
        public Interior? Interior { get; }
        public String? Name { get; }
        public NumberFormat? NumberFormat { get; }
        public String? Parent { get; }

        private static Alignment? ReadAlignment(XElement style)
        {
            var alignments = style.Elements(s_alignment);
            // Count() walks the children once for the check and Select walks them again; with no
            // Alignment child, FirstOrDefault yields null.
            if (alignments.Count() > 1)
            {
                throw new ArgumentException("There can only be 1 Alignment tag per Style.");
            }

            return alignments.Select(x => Alignment.Read(x)).FirstOrDefault();
        }

        private static ImmutableArray<Border> ReadBorders(XElement style)
        {
            var bordersTags = style.Elements(s_borders);
            var bordersTagsCount = bordersTags.Count();
            if (bordersTagsCount > 1)
            {
                throw new ArgumentException("There can only be 1 Borders tag per Style tag.");
            }

            // An absent Borders element gives an empty array rather than a default ImmutableArray,
            // so Borders can be enumerated without an IsDefault check.
            return bordersTagsCount == 0
                ? ImmutableArray<Border>.Empty
                : Border.ReadBordersTag(bordersTags.First());
        }

        private static Font? ReadFont(XElement style)
        {
            var fonts = style.Elements(s_font);
            if (fonts.Count() > 1)
            {
                throw new ArgumentException("There can only be 1 Font tag per Style.");
            }

            return fonts.Select(x => Font.Read(x)).FirstOrDefault();
        }

        /// <summary>
        /// ID is required: Attribute returns null when it is missing, and reading Value then throws
        /// NullReferenceException.
        /// </summary>
        private static String ReadId(XElement style) => style.Attribute(s_id).Value;

        private static Interior? ReadInterior(XElement style)
        {
            var interiors = style.Elements(s_interior);
            if (interiors.Count() > 1)
            {
                throw new ArgumentException("There can only be 1 Interior tag per Style.");
            }

            return interiors.Select(x => Interior.Read(x)).FirstOrDefault();
        }

        private static String? ReadName(XElement style) => style.Attribute(s_name)?.Value;

        /// <summary>
        /// Same zero-or-one rule as the other child readers: no NumberFormat child leaves the
        /// style's NumberFormat null.
        /// </summary>
        private static NumberFormat? ReadNumberFormat(XElement style)
        {
            var numberFormats = style.Elements(s_numberFormat);
            if (numberFormats.Count() > 1)
            {
                throw new ArgumentException("There can only be 1 NumberFormat tag per Style.");
            }

            return numberFormats.Select(x => NumberFormat.Read(x)).FirstOrDefault();
        }

        private static String? ReadParent(XElement style) => style.Attribute(s_parent)?.Value;

        /// <summary>
        /// Each helper reads independently from the same element, so reordering them changes only
        /// which error surfaces first when several parts are malformed.
        /// </summary>
        private static Style ReadStyle(XElement style)
        {
            if (style.Name != s_style)
            {
                throw new ArgumentException("Can only parse Style XElement types.");
            }

            var id = ReadId(style);
            var name = ReadName(style);
            var parent = ReadParent(style);
            var numberFormat = ReadNumberFormat(style);
            var font = ReadFont(style);
            var alignment = ReadAlignment(style);
            var borders = ReadBorders(style);
            var interior = ReadInterior(style);

            return new Style(id, name, parent, numberFormat, font, alignment, borders, interior);
        }

        public static ImmutableArray<Style> ReadStyleTags(XElement stylesTag)
        {
            if (stylesTag.Name != s_styles)
            {
                throw new ArgumentException("Can only parse Styles XElement types.");
            }

            // Children of Styles other than namespace-qualified Style elements are skipped; an
            // empty Styles element yields an empty array.
            return stylesTag.Elements(s_style).Select(x => ReadStyle(x)).ToImmutableArray();
        }

        private static readonly XName s_alignment = XName.Get("Alignment", NameSpace.SPREADSHEET);
        private static readonly XName s_borders = XName.Get("Borders", NameSpace.SPREADSHEET);
        private static readonly XName s_font = XName.Get("Font", NameSpace.SPREADSHEET);
        private static readonly XName s_id = XName.Get("ID", NameSpace.SPREADSHEET);
        private static readonly XName s_interior = XName.Get("Interior", NameSpace.SPREADSHEET);
        private static readonly XName s_name = XName.Get("Name", NameSpace.SPREADSHEET);
        private static readonly XName s_numberFormat = XName.Get("NumberFormat", NameSpace.SPREADSHEET);
        private static readonly XName s_parent = XName.Get("Parent", NameSpace.SPREADSHEET);
        private static readonly XName s_style = XName.Get("Style", NameSpace.SPREADSHEET);
        private static readonly XName s_styles = XName.Get("Styles", NameSpace.SPREADSHEET);
    }
}
