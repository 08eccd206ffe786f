/*
 * Parses a NamedCell element into its name. A missing Name attribute throws ArgumentException,
 * while an empty string is accepted.
 */
using System.Xml.Linq;

namespace Dratanor.SpreadsheetML;

public sealed class NamedCell
{
    public NamedCell(string name)
    {
        // Constructing directly with null throws ArgumentNullException, so Name is never null.
        Name = name ?? throw new ArgumentNullException(nameof(name));
    }

    public string Name { get; }

    public static NamedCell Read(XElement namedCell)
    {
        // Any element other than NamedCell in the spreadsheet namespace is rejected before
        // attributes are read.
        if (namedCell.Name != s_namedCell)
            throw new ArgumentException("Can only parse NamedCell XElement types.");

        var name = namedCell.Attribute(s_name)?.Value
            ?? throw new ArgumentException("NamedCell element is missing Name attribute.");

        return new(name);
    }

    private static readonly XName s_namedCell
        = XName.Get("NamedCell", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_name
        = XName.Get("Name", "urn:schemas-microsoft-com:office:spreadsheet");
}
