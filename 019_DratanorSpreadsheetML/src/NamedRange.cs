/*
 * Reads a Names element into an immutable array of named ranges, each holding a name, its
 * reference text and a hidden flag. ReadNamesTags is the public entry point; it picks the direct
 * NamedRange children and parses each one through ReadNamedRange. Document order is kept. Name and
 * RefersTo are required, and both the constructor and the reader reject them when missing.
 */
using System.Collections.Immutable;
using System.Xml.Linq;

namespace Dratanor.SpreadsheetML;

public sealed class NamedRange
{
    /// <summary>
    /// Hidden defaults to false, which matches the reader's result when the attribute is absent.
    /// </summary>
    public NamedRange(string name, string refersTo, bool hidden = false)
    {
        Hidden = hidden;
        Name = name ?? throw new ArgumentNullException(nameof(name));
        RefersTo = refersTo ?? throw new ArgumentNullException(nameof(refersTo));
    }

    public bool Hidden { get; }

    public string Name { get; }

    public string RefersTo { get; }

    private static NamedRange ReadNamedRange(XElement namedRange)
    {
        if (namedRange.Name != s_namedRange)
            throw new ArgumentException("Can only parse NamedRange XElement types.");

        var name = namedRange.Attribute(s_name)?.Value
            ?? throw new ArgumentException("NamedRange element is missing Name attribute.");

        var refersTo = namedRange.Attribute(s_refersTo)?.Value
            ?? throw new ArgumentException("NamedRange element is missing RefersTo attribute.");

        // Hidden is true only when the attribute parses to 1. A missing attribute compares null to
        // 1 and gives false.
        var hidden = namedRange.Attribute(s_hidden)?.ValueAsInt32() == 1;

        return new(name, refersTo, hidden);
    }

    public static ImmutableArray<NamedRange> ReadNamesTags(XElement namesTag)
    {
        if (namesTag.Name != s_names)
            throw new ArgumentException("Can only parse Names XElement types.");

        // Only direct children with exactly the NamedRange name are selected, so the name check in
        // ReadNamedRange always passes on this path. A Names element with no such children gives
        // an empty array. A child missing a required attribute throws during ToImmutableArray, so
        // no partial array is returned.
        return namesTag.Elements(s_namedRange).Select(ReadNamedRange).ToImmutableArray();
    }

    private static readonly XName s_hidden
        = XName.Get("Hidden", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_namedRange
        = XName.Get("NamedRange", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_name
        = XName.Get("Name", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_names
        = XName.Get("Names", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_refersTo
        = XName.Get("RefersTo", "urn:schemas-microsoft-com:office:spreadsheet");
}
