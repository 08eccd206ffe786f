/*
 * Builds immutable Cell values from SpreadsheetML Cell elements. Read takes the position the
 * caller expects for the cell and keeps it unless the element carries its own Index attribute. It
 * reads style, formula and merge counts from attributes, the optional Data child through ReadData,
 * and each NamedCell child through NamedCell.Read.
 */
using System.Collections.Immutable;
using System.Xml.Linq;
using Dratanor.Foundation;

namespace Dratanor.SpreadsheetML;

public sealed class Cell : ICell
{
    private const string SpreadsheetNamespace = "urn:schemas-microsoft-com:office:spreadsheet";

    private static readonly XName s_cell = XName.Get("Cell", SpreadsheetNamespace);
    private static readonly XName s_data = XName.Get("Data", SpreadsheetNamespace);
    private static readonly XName s_index = XName.Get("Index", SpreadsheetNamespace);
    private static readonly XName s_mergeAcross = XName.Get("MergeAcross", SpreadsheetNamespace);
    private static readonly XName s_mergeDown = XName.Get("MergeDown", SpreadsheetNamespace);
    private static readonly XName s_namedCell = XName.Get("NamedCell", SpreadsheetNamespace);
    private static readonly XName s_styleID = XName.Get("StyleID", SpreadsheetNamespace);
    private static readonly XName s_formula = XName.Get("Formula", SpreadsheetNamespace);

    public Cell(
        Maybe<string> styleID,
        ulong mergeAcross,
        ulong mergeDown,
        ulong index,
        Data? data,
        ImmutableArray<NamedCell> namedCells,
        string? formula = null)
    {
        Data = data;
        Formula = formula;
        Index = index;
        MergeAcross = mergeAcross;
        MergeDown = mergeDown;
        NamedCells = namedCells;
        StyleID = styleID;
    }

    public Data? Data { get; }

    public string? Formula { get; }

    public ulong Index { get; }

    public ulong MergeAcross { get; }

    public ulong MergeDown { get; }

    public ImmutableArray<NamedCell> NamedCells { get; }

    public Maybe<string> StyleID { get; }

    public static Cell Read(XElement cell, ulong expectedIndex)
    {
        if (cell.Name != s_cell) throw new ArgumentException("Can only parse Cell XElement types.");

        // StyleID and Formula are kept as raw strings; StyleID is a null string when the attribute
        // is missing, before the cast to Maybe<string> at the end.
        var styleID = cell.Attribute(s_styleID)?.Value;
        var formula = cell.Attribute(s_formula)?.Value;
        var data = ReadData(cell);
        var namedCells = cell.Elements(s_namedCell).Select(NamedCell.Read).ToImmutableArray();
        // Missing merge attributes default to 0 rather than null.
        var mergeAcross = cell.Attribute(s_mergeAcross)?.ValueAsUInt64() ?? 0;
        var mergeDown = cell.Attribute(s_mergeDown)?.ValueAsUInt64() ?? 0;
        // An explicit Index wins over the caller's count: with expectedIndex 3 and Index="7" the
        // cell gets 7, and without the attribute it gets 3.
        var index = cell.Attribute(s_index)?.ValueAsUInt64() ?? expectedIndex;
        return new Cell((Maybe<string>)styleID, mergeAcross, mergeDown, index, data, namedCells, formula);
    }

    private static Data? ReadData(XElement cell)
    {
        // Only the first Data child is read and any further ones are ignored; a cell with none
        // gets null Data.
        var dataTag = cell.Elements(s_data).FirstOrDefault();
        return dataTag is not null ? Data.Read(dataTag) : null;
    }
}
