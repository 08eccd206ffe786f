/*
 * Reads a Cell element into an immutable value holding its style reference, merge extents, column
 * index, optional Data child and any NamedCell children. The caller supplies the index it expects
 * the cell to occupy, and an explicit Index attribute overrides it. Data parsing is delegated to
 * Data.Read and named cells to NamedCell.Read, both run before the numeric attributes are
 * converted.
 */
using System.Collections.Immutable;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    public sealed class Cell
    {
        private static readonly XName s_cell = XName.Get("Cell", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_data = XName.Get("Data", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_index = XName.Get("Index", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_mergeAcross = XName.Get("MergeAcross", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_mergeDown = XName.Get("MergeDown", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_namedCell = XName.Get("NamedCell", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly XName s_styleID = XName.Get("StyleID", "urn:schemas-microsoft-com:office:spreadsheet");

        public Cell(string styleID, ulong mergeAcross, ulong mergeDown, ulong index, Data data, ImmutableArray<NamedCell> namedCells)
        {
            StyleID = styleID;
            MergeAcross = mergeAcross;
            MergeDown = mergeDown;
            Index = index;
            Data = data;
            NamedCells = namedCells;
        }

        public Data Data { get; }

        public ulong Index { get; }

        public ulong MergeAcross { get; }

        public ulong MergeDown { get; }

        public ImmutableArray<NamedCell> NamedCells { get; }

        public string StyleID { get; }

        /// <summary>
        /// Only the first Data child is read. A cell with no Data child yields a null Data, so
        /// consumers must check Data before using it.
        /// </summary>
        private static Data ReadData(XElement cell)
        {
            var dataTag = cell.Elements(s_data).FirstOrDefault();
            if (dataTag == null) { return null; }
            return Data.Read(dataTag);
        }

        /// <summary>
        /// With no NamedCell children the result is ImmutableArray.Empty rather than a default
        /// array, so NamedCells can be enumerated directly.
        /// </summary>
        private static ImmutableArray<NamedCell> ReadNamedCellTags(XElement cell)
        {
            var namedCellTags = cell.Elements(s_namedCell);
            if (namedCellTags.Count() == 0)
            {
                return ImmutableArray<NamedCell>.Empty;
            }
            return namedCellTags.Select(x => NamedCell.Read(x)).ToImmutableArray();
        }

        /// <summary>
        /// expectedIndex is used only when the Index attribute is absent. For example,
        /// expectedIndex 3 with Index="7" gives 7, and with no Index it gives 3.
        /// </summary>
        public static Cell Read(XElement cell, ulong expectedIndex)
        {
            if (cell.Name != s_cell)
            {
                throw new System.ArgumentException("Can only parse Cell XElement types.");
            }

            var styleID = cell.Attribute(s_styleID)?.Value;
            var mergeAcross = cell.Attribute(s_mergeAcross)?.Value;
            var mergeDown = cell.Attribute(s_mergeDown)?.Value;
            var index = cell.Attribute(s_index)?.Value;
            var data = ReadData(cell);
            var namedCells = ReadNamedCellTags(cell);

            // An absent merge attribute means 0, so the cell spans only itself; ulong.Parse
            // rejects negative text by throwing.
            System.UInt64 across = 0, down = 0;

            if (mergeAcross != null) { across = ulong.Parse(mergeAcross); }
            if (mergeDown != null) { down = ulong.Parse(mergeDown); }
            var i = expectedIndex;
            if (index != null) { i = ulong.Parse(index); }

            return new Cell(styleID, across, down, i, data, namedCells);
        }
    }
}
