using System.Collections.Immutable;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Styling;
using static Dratanor.Oak.Core.Tables.Structure;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Finds the cells of a table structure that a border command touches, and their neighbours.
/// Positions count the visible columns and rows only.
/// </summary>
public static class BorderUtility
{
    /// <summary>
    /// Splits the edges of the targeted cells' range into the edges of each cell. An outer edge
    /// goes to the cell on the range's border; a line between two targeted cells goes to the cell
    /// west or north of it (the border builder sets it on the neighbour too). Cells without an
    /// edge are left out.
    /// </summary>
    public static IEnumerable<(CellStructureKey, CellBorderEdges)> ProcessChangedCells(Snapshot structure, IStaticCustomizationTarget target, RangeBorderEdges edges)
    {
        var targeted = new HashSet<CellStructureKey>();

        foreach (var column in structure.Columns)
        {
            foreach (var row in structure.Rows)
            {
                var cell = new CellStructureKey(column.StructureKey, row.StructureKey);

                if (new SpecificCellsCustomizationTarget(ImmutableHashSet.Create(cell)).IsSubsetOf(target))
                {
                    targeted.Add(cell);
                }
            }
        }

        bool IsTargeted(CellStructureKey? cell) => cell.HasValue && targeted.Contains(cell.Value);

        CellBorderEdges Edge(RangeBorderEdges rangeEdge, CellBorderEdges cellEdge)
            => edges.HasFlag(rangeEdge) ? cellEdge : CellBorderEdges.None;

        var changedCells = new List<(CellStructureKey, CellBorderEdges)>();

        foreach (var cell in targeted)
        {
            var index = FindCurrentIndex(cell, structure)!.Value;
            var cellEdges = CellBorderEdges.None;

            // A line inside the range belongs to the cell west or north of it, so it is drawn once.
            if (!IsTargeted(FindWestCell(cell, index, structure)))
            {
                cellEdges |= Edge(RangeBorderEdges.West, CellBorderEdges.West);
            }

            if (!IsTargeted(FindNorthCell(cell, index, structure)))
            {
                cellEdges |= Edge(RangeBorderEdges.North, CellBorderEdges.North);
            }

            cellEdges |= IsTargeted(FindEastCell(cell, index, structure))
                ? Edge(RangeBorderEdges.InnerVertical, CellBorderEdges.East)
                : Edge(RangeBorderEdges.East, CellBorderEdges.East);

            cellEdges |= IsTargeted(FindSouthCell(cell, index, structure))
                ? Edge(RangeBorderEdges.InnerHorizontal, CellBorderEdges.South)
                : Edge(RangeBorderEdges.South, CellBorderEdges.South);

            if (cellEdges != CellBorderEdges.None)
            {
                changedCells.Add((cell, cellEdges));
            }
        }

        return changedCells;
    }

    /// <summary>
    /// Null when the cell's column or row is not visible in the structure.
    /// </summary>
    public static CellIndex? FindCurrentIndex(CellStructureKey cell, Snapshot structure)
    {
        var column = IndexOf(structure.Columns, cell.ColumnKey);
        var row = IndexOf(structure.Rows, cell.RowKey);

        return column < 0 || row < 0 ? null : new CellIndex(column, row);
    }

    public static CellStructureKey? FindWestCell(CellStructureKey cell, CellIndex index, Snapshot structure)
        => FindCell(index.Column - 1, index.Row, structure);

    public static CellStructureKey? FindEastCell(CellStructureKey cell, CellIndex index, Snapshot structure)
        => FindCell(index.Column + 1, index.Row, structure);

    public static CellStructureKey? FindNorthCell(CellStructureKey cell, CellIndex index, Snapshot structure)
        => FindCell(index.Column, index.Row - 1, structure);

    public static CellStructureKey? FindSouthCell(CellStructureKey cell, CellIndex index, Snapshot structure)
        => FindCell(index.Column, index.Row + 1, structure);

    /// <summary>
    /// Null past the table's edge.
    /// </summary>
    private static CellStructureKey? FindCell(int column, int row, Snapshot structure)
    {
        if (column < 0 || column >= structure.Columns.Length || row < 0 || row >= structure.Rows.Length)
        {
            return null;
        }

        return new CellStructureKey(structure.Columns[column].StructureKey, structure.Rows[row].StructureKey);
    }

    private static int IndexOf(ImmutableArray<StructureDimensionResult> dimensions, StructureDimensionKey key)
    {
        for (var i = 0; i < dimensions.Length; i++)
        {
            if (dimensions[i].StructureKey == key)
            {
                return i;
            }
        }

        return -1;
    }
}
