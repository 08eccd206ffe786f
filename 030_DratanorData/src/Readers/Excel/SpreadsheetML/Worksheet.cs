/*
 * Reads a Worksheet element into an immutable Worksheet holding its name, its own named ranges and
 * its single Table. Read checks the element name, then reads the Name attribute, an optional Names
 * block and exactly one Table, and leaves the grid itself to Table.Read.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    /// <summary>
    /// Contains a rectangular grid (i.e., a table) of cells when contained in a Workbook.
    /// </summary>
    public sealed class Worksheet
    {
        public Worksheet(
            String name,
            ImmutableArray<NamedRange> namedRanges,
            Table table)
        {
            this.Name = name ?? throw new ArgumentNullException(nameof(name));
            this.Names = namedRanges;
            this.Table = table;
        }

        public String Name { get; }
        public ImmutableArray<NamedRange> Names { get; }
        public Table Table { get; }

        /// <summary>
        /// Name is required: a missing attribute makes Attribute return null, and reading Value
        /// throws NullReferenceException before the constructor's null check is reached.
        /// </summary>
        private static String ReadName(XElement worksheet) => worksheet.Attribute(s_name).Value;

        private static ImmutableArray<NamedRange> ReadNames(XElement worksheet)
        {
            var nameTags = worksheet.Elements(s_names);
            var nameTagsCount = nameTags.Count();
            if (nameTagsCount > 1)
            {
                throw new ArgumentException("There can only be 1 Names tag per Worksheet.");
            }

            // Sheet-level names use the same reader as the workbook-level ones; zero Names
            // elements give an empty array and two or more throw.
            return nameTagsCount == 0
                ? ImmutableArray<NamedRange>.Empty
                : NamedRange.ReadNamesTags(nameTags.First());
        }

        private static Table ReadTable(XElement worksheet)
        {
            var tableTags = worksheet.Elements(s_table);
            // Both a missing Table and a second Table throw, so every Worksheet built here has
            // exactly one.
            if (tableTags.Count() != 1)
            {
                throw new ArgumentException("There must be 1 Table tag per Worksheet");
            }

            return Table.Read(tableTags.First());
        }

        public static Worksheet Read(XElement worksheet)
        {
            if (worksheet.Name != s_worksheet)
            {
                throw new ArgumentException("Can only parse Worksheet XElement types.");
            }

            var name = ReadName(worksheet);
            var namedRanges = ReadNames(worksheet);
            var table = ReadTable(worksheet);

            return new Worksheet(name, namedRanges, table);
        }

        private static readonly XName s_name = XName.Get("Name", NameSpace.SPREADSHEET);
        private static readonly XName s_names = XName.Get("Names", NameSpace.SPREADSHEET);
        private static readonly XName s_table = XName.Get("Table", NameSpace.SPREADSHEET);
        private static readonly XName s_worksheet = XName.Get("Worksheet", NameSpace.SPREADSHEET);
    }
}
