/*
 * Reads a NamedCell element, found under a Cell, into an immutable value holding its name. Name is
 * required, and the constructor rejects null with ArgumentNullException.
 */
using System;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    public sealed class NamedCell
    {
        private static readonly XName s_namedCell = XName.Get("NamedCell", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_name = XName.Get("Name", "urn:schemas-microsoft-com:office:spreadsheet");

        public NamedCell(string name)
        {
            Name = name ?? throw new ArgumentNullException("name");
        }

        public string Name { get; }

        public static NamedCell Read(XElement namedCell)
        {
            if(namedCell.Name != s_namedCell)
            {
                throw new System.ArgumentException("Can only parse NamedCell XElement types.");
            }
            // Without a Name attribute, Attribute returns null and reading Value throws before the
            // constructor runs.
            return new NamedCell(namedCell.Attribute(s_name).Value);
        }
    }
}
