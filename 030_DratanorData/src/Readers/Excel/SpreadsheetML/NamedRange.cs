/*
 * Reads a Names element into an immutable array of named ranges, each pairing a name with the raw
 * text of its RefersTo formula and a hidden flag. ReadNamesTags checks the container's name and
 * calls the private ReadNamedRange for each NamedRange child in document order.
 */
using System.Collections.Immutable;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    public sealed class NamedRange
    {
        private static readonly XName s_hidden = XName.Get("Hidden", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_namedRange = XName.Get("NamedRange", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_name = XName.Get("Name", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_names = XName.Get("Names", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_refersTo = XName.Get("RefersTo", "urn:schemas-microsoft-com:office:spreadsheet");

        /// <summary>
        /// Both strings are required and null throws ArgumentNullException; hidden defaults to
        /// false.
        /// </summary>
        public NamedRange(string name, string refersTo, bool hidden = false)
        {
            Name = name ?? throw new System.ArgumentNullException("name");
            RefersTo = refersTo ?? throw new System.ArgumentNullException("refersTo");
            Hidden = hidden;
        }

        public bool Hidden { get; }

        public string Name { get; }

        public string RefersTo { get; }

        private static NamedRange ReadNamedRange(XElement namedRange)
        {
            if (namedRange.Name != s_namedRange)
            {
                throw new System.ArgumentException("Can only parse NamedRange XElement types.");
            }

            // Name and RefersTo must both be present; the formula is kept as raw text and is not
            // evaluated.
            var name = namedRange.Attribute(s_name).Value;
            var refersFormula = namedRange.Attribute(s_refersTo).Value;
            var hiddenStr = namedRange.Attribute(s_hidden)?.Value;

            bool hidden = false;
            if (hiddenStr != null)
            {
                // Only "1" marks the range hidden; any other integer gives false.
                hidden = int.Parse(hiddenStr) == 1;
            }
            return new NamedRange(name, refersFormula, hidden);
        }

        public static ImmutableArray<NamedRange> ReadNamesTags(XElement namesTag)
        {
            if (namesTag.Name != s_names)
            {
                throw new System.ArgumentException("Can only parse Names XElement types.");
            }

            // Children with other names are skipped, and an empty Names element gives an empty
            // array. One malformed NamedRange makes the whole call throw.
            return namesTag.Elements(s_namedRange)
                           .Select(x => ReadNamedRange(x))
                           .ToImmutableArray();
        }
    }
}
