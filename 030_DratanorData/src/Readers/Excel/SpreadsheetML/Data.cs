/*
 * Reads a Data element, the value part of a cell, into its declared type, a tick flag and the
 * element's text. Read sets Runs to the empty array, so HasRuns is false for every Data it
 * produces.
 */
using System.Collections.Immutable;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    public sealed class Data
    {
        private static readonly XName s_data = XName.Get("Data", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_ticked = XName.Get("Ticked", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_type = XName.Get("Type", "urn:schemas-microsoft-com:office:spreadsheet");

        private static readonly XName s_bold = XName.Get("B", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_font = XName.Get("Font", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_italic = XName.Get("I", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_strikethrough = XName.Get("S", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_subscript = XName.Get("Sub", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_superscript = XName.Get("Sup", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_underline = XName.Get("U", "urn:schemas-microsoft-com:office:spreadsheet");

        public Data(DataType type, bool ticked, string value, ImmutableArray<Run> runs)
        {
            Type = type;
            Ticked = ticked;
            Value = value;
            Runs = runs;
        }

        /// <summary>
        /// Length on a default ImmutableArray throws, so direct construction must pass an
        /// initialized array such as ImmutableArray&lt;Run&gt;.Empty.
        /// </summary>
        public bool HasRuns => Runs.Length != 0;

        public ImmutableArray<Run> Runs { get; }

        public bool Ticked { get; }

        public DataType Type { get; }

        public string Value { get; }

        public static Data Read(XElement data)
        {
            if(data.Name != s_data)
            {
                throw new System.ArgumentException("Can only parse Data XElement types.");
            }

            // Type is required and is parsed case-sensitively into DataType; an unknown name
            // throws ArgumentException.
            var typeStr = data.Attribute(s_type).Value;
            var tickedStr = data.Attribute(s_ticked)?.Value;
            // XElement.Value joins the text of all descendants, so content split across child
            // elements comes back as one flat string with the markup dropped.
            var value = data.Value;


            DataType type = (DataType)System.Enum.Parse(typeof(DataType), typeStr);
            bool ticked = false;
            // Only "1" sets ticked; when the attribute is absent, ticked stays false.
            if (tickedStr != null) { ticked = int.Parse(tickedStr) == 1; }
            return new Data(type, ticked, value, ImmutableArray<Run>.Empty);
        }
    }
}
