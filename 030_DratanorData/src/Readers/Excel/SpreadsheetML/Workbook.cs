/*
 * Reads a SpreadsheetML Workbook element into an immutable Workbook. Read checks the element name,
 * then reads the optional Styles block, the optional workbook-level Names block and the required
 * Worksheet elements, in that order. Each helper enforces how many of its element may appear. Any
 * malformed part throws and no Workbook is produced.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    /// <summary>
    /// Represents a SpreadsheetML workbook.
    /// </summary>
    public sealed class Workbook
    {
        public Workbook(
            ImmutableArray<Worksheet> worksheet,
            ImmutableArray<NamedRange> names,
            ImmutableArray<Style> styles)
        {
            this.Worksheets = worksheet;
            this.Names = names;
            this.Styles = styles;
        }

        public ImmutableArray<NamedRange> Names { get; }
        public ImmutableArray<Style> Styles { get; }
        public ImmutableArray<Worksheet> Worksheets { get; }

        private static ImmutableArray<NamedRange> ReadNamedRanges(XElement workbook)
        {
            var nameTags = workbook.Elements(s_names);
            var nameTagsCount = nameTags.Count();
            if (nameTagsCount > 1)
            {
                throw new ArgumentException("There can only be 1 Names tag per Workbook.");
            }

            // No Names element gives an empty array, while two or more throw ArgumentException.
            return nameTagsCount == 0
                ? ImmutableArray<NamedRange>.Empty
                : NamedRange.ReadNamesTags(nameTags.First());
        }

        private static ImmutableArray<Style> ReadStyles(XElement workbook)
        {
            var styleTags = workbook.Elements(s_styles);
            var styleTagsCount = styleTags.Count();
            if (styleTagsCount > 1)
            {
                throw new ArgumentException("There can only be 1 Styles tag per Workbook.");
            }

            return styleTagsCount == 0
                ? ImmutableArray<Style>.Empty
                : Style.ReadStyleTags(styleTags.First());
        }

        private static ImmutableArray<Worksheet> ReadWorksheets(XElement workbook, ImmutableArray<Style> styles)
        {
            var tags = workbook.Elements(s_worksheet);
            // A workbook without any namespace-qualified Worksheet element is rejected here rather
            // than returning an empty array.
            if (tags.Count() == 0)
            {
                throw new ArgumentException("There must be at least 1 Worksheet tag per Workbook.");
            }

            // Select is deferred: Worksheet.Read runs for each element only when ToImmutableArray
            // enumerates, so its exceptions surface on the next line, in document order.
            var mapped = tags.Select(x => Worksheet.Read(x));

            return mapped.ToImmutableArray();
        }

        public static Workbook Read(XElement workbook)
        {
            if (workbook.Name != s_name)
            {
                throw new ArgumentException("Can only parse Worbook XElement types.");
            }

            // Styles are read first and handed to ReadWorksheets; named ranges come before
            // worksheets, so an error in Names is reported before any worksheet is parsed.
            var styles = ReadStyles(workbook);
            var namedRanges = ReadNamedRanges(workbook);
            var worksheets = ReadWorksheets(workbook, styles);

            return new Workbook(worksheets, namedRanges, styles);
        }

        private static readonly XName s_name = XName.Get("Workbook", NameSpace.SPREADSHEET);
        private static readonly XName s_names = XName.Get("Names", NameSpace.SPREADSHEET);
        private static readonly XName s_styles = XName.Get("Styles", NameSpace.SPREADSHEET);
        private static readonly XName s_worksheet = XName.Get("Worksheet", NameSpace.SPREADSHEET);
    }
}
