/*
 * Builds an immutable Worksheet from a Worksheet XML element. Read checks the element name, then
 * reads the Name attribute, the optional Names block and the single Table in that order, and any
 * structural problem surfaces as an ArgumentException before the constructor runs.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.SpreadsheetML;

public sealed class Worksheet
{
    /// <summary>
    /// Only name is null-checked; the names array and table are stored as given.
    /// </summary>
    public Worksheet(string name, ImmutableArray<NamedRange> namedRanges, ITable table)
    {
        Name = name ?? throw new ArgumentNullException(nameof(name));
        Names = namedRanges;
        Table = table;
    }

    public string Name { get; }
    public ImmutableArray<NamedRange> Names { get; }
    public ITable Table { get; }

    static readonly XName s_name = XName.Get("Name", NameSpace.SPREADSHEET);
    static readonly XName s_names = XName.Get("Names", NameSpace.SPREADSHEET);
    static readonly XName s_table = XName.Get("Table", NameSpace.SPREADSHEET);
    static readonly XName s_worksheet = XName.Get("Worksheet", NameSpace.SPREADSHEET);

    private static string ReadName(XElement worksheet)
    {
        // An empty Name attribute passes; only a missing one is rejected.
        string? result = worksheet.Attribute(s_name)?.Value;
        if (result == null)
            throw new ArgumentException("Worksheet element is missing Name attribute.");
        return result;
    }

    private static ImmutableArray<NamedRange> ReadNames(XElement worksheet)
    {
        // Names is optional but unique: zero children yield an empty array, two or more throw.
        var names = worksheet.Elements(s_names);
        var count = names.Count();
        if (count > 1)
            throw new ArgumentException("There can only be 1 Names tag per Worksheet.");
        if (count == 0)
            return [];
        return NamedRange.ReadNamesTags(names.First());
    }

    private static Table ReadTable(XElement worksheet)
    {
        // Exactly one Table child is required; none or two both throw.
        var tables = worksheet.Elements(s_table);
        if (tables.Count() != 1)
            throw new ArgumentException("There must be 1 Table tag per Worksheet");
        // Fully qualified because inside this class Table names the property, not the type.
        return Dratanor.SpreadsheetML.Table.Read(tables.First());
    }

    public static Worksheet Read(XElement worksheet)
    {
        if (worksheet.Name != s_worksheet)
            throw new ArgumentException("Can only parse Worksheet XElement types.");

        var name = ReadName(worksheet);
        var names = ReadNames(worksheet);
        var table = ReadTable(worksheet);
        return new Worksheet(name, names, table);
    }
}
