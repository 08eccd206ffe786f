/*
 * Builds a grid of table cells, indexed by column then row, from a structure snapshot and the cell
 * annotations found directly under a syntax tree's root. Each annotation places the snapshot's
 * cell at its position, together with its column and row spans. Positions that no annotation
 * reaches keep a default Cell.
 */
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure;
using static Dratanor.Oak.Core.Tables.Structure;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes;

public class CellTableResult
{
    public CellTableResult(Snapshot structure, ISyntaxPackageResult syntaxPackage)
    {
        _structure = structure ?? throw new ArgumentNullException(nameof(structure));

        // The grid's size comes from the snapshot, so an annotation index outside its column or
        // row count throws IndexOutOfRangeException.
        _cells = new Cell[_structure.Columns.Length, _structure.Rows.Length];
        foreach (var cellNode in new SyntaxNodePath(syntaxPackage.SyntaxTree.RootNode)
                     .GetDirectDescendents<CellSyntaxAnnotation>())
        {
            var cellNodeAnnotation = cellNode.Annotation;
            // If two annotations share a position, the later one overwrites the earlier.
            _cells[cellNodeAnnotation.ColumnIndex, cellNodeAnnotation.RowIndex] = new Cell(
                _structure.GetCell(cellNodeAnnotation.ColumnIndex, cellNodeAnnotation.RowIndex),
                cellNodeAnnotation.ColumnSpan,
                cellNodeAnnotation.RowSpan
            );
        }
        // Only distinct structure keys are kept, so two columns with the same key count once here
        // but twice in ColumnCount.
        _columns = _structure.Columns.Select(x => x.StructureKey).ToImmutableHashSet();
        _rows = _structure.Rows.Select(x => x.StructureKey).ToImmutableHashSet();
    }

    public int ColumnCount => _cells.GetLength(0);

    public ImmutableHashSet<Tables.StructureDimensionKey> Columns => _columns;

    public int RowCount => _cells.GetLength(1);

    public ImmutableHashSet<Tables.StructureDimensionKey> Rows => _rows;

    public Snapshot Structure => _structure;

    /// <summary>
    /// Where no annotation was placed, this returns a default Cell whose IsInitialized is false.
    /// </summary>
    public Cell GetCell(int column, int row)
    {
        return _cells[column, row];
    }

    public struct Cell
    {
        public Cell(Tables.TableCell cell, int columnsSpan, int rowSpan)
        {
            TableCell = cell ?? throw new ArgumentNullException(nameof(cell));
            ColumnSpan = columnsSpan;
            RowSpan = rowSpan;
        }

        public int ColumnSpan { get; }

        /// <summary>
        /// This is false only for a default Cell, because the constructor rejects a null cell.
        /// </summary>
        public bool IsInitialized => TableCell != null;

        public int RowSpan { get; }

        public Tables.TableCell TableCell { get; }
    }

    private readonly Cell[,] _cells;
    private readonly ImmutableHashSet<Tables.StructureDimensionKey> _columns;
    private readonly ImmutableHashSet<Tables.StructureDimensionKey> _rows;
    private readonly Snapshot _structure;
}
