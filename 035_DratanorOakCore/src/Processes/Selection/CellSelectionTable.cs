/*
 * Builds an immutable selection view over a cell table by combining three inputs: directly chosen
 * cell keys, chosen column keys and chosen row keys. The constructor first works out which cells
 * are selected. It then projects them onto a [column,row] boolean matrix, where each merged cell
 * fills every position it covers. Only after that does it derive the selected columns and rows,
 * because those steps read the matrix. Later queries answer from the cached key sets and the
 * matrix, and nothing is recomputed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.Selection;

using Dratanor.Oak.Core.Tables;

public class CellSelectionTable
{
    /// <summary>
    /// Keys of cells that are actually present in the table; requested keys that match no cell are
    /// dropped during construction.
    /// </summary>
    private readonly ImmutableHashSet<CellStructureKey> _selectedCellKeys;
    /// <summary>
    /// Columns in structure order, including columns implied because every position in them is
    /// selected; the set below mirrors this array for constant-time lookups.
    /// </summary>
    private readonly ImmutableArray<StructureDimensionKey> _selectedColumnKeys;
    private readonly ImmutableHashSet<StructureDimensionKey> _selectedColumnKeysSet;
    /// <summary>
    /// Rows in structure order, built the same way as the columns, with a mirroring set for
    /// lookups.
    /// </summary>
    private readonly ImmutableArray<StructureDimensionKey> _selectedRowKeys;
    private readonly ImmutableHashSet<StructureDimensionKey> _selectedRowKeysSet;

    /// <summary>
    /// Indexed [columnIndex, rowIndex] with dimensions ColumnCount by RowCount; a merged cell
    /// writes its value into each position it covers, so one selected 2×2 cell yields four true
    /// entries.
    /// </summary>
    private bool[,] _cellSelection;

    public CellSelectionTable(CellTableResult cellTableResult, ImmutableHashSet<CellStructureKey> selectedCellKeys, ImmutableHashSet<StructureDimensionKey> selectedColumnKeys, ImmutableHashSet<StructureDimensionKey> selectedRowKeys)
    {
        CellTableResult = cellTableResult ?? throw new ArgumentNullException(nameof(cellTableResult));

        // Order matters here: the matrix needs the resolved cell keys, and
        // CalculateSelectedColumns and CalculateSelectedRows are instance methods that read
        // _cellSelection, so calling them before the matrix is assigned would hit a null field.
        _selectedCellKeys = CalculateSelectedCells(cellTableResult, selectedCellKeys, selectedColumnKeys, selectedRowKeys);
        _cellSelection = CalculateCellMatrix(cellTableResult, _selectedCellKeys);
        _selectedColumnKeys = CalculateSelectedColumns(cellTableResult, selectedColumnKeys);
        _selectedRowKeys = CalculateSelectedRows(cellTableResult, selectedRowKeys);

        _selectedColumnKeysSet = _selectedColumnKeys.ToImmutableHashSet();
        _selectedRowKeysSet = _selectedRowKeys.ToImmutableHashSet();
    }

    public CellTableResult CellTableResult { get; }

    /// <summary>
    /// Counts distinct cell keys, so a merged cell counts once here even though
    /// SelectedCellsIndexes yields every position it covers.
    /// </summary>
    public int SelectedCellCount => _selectedCellKeys.Count;

    public ImmutableHashSet<CellStructureKey> SelectedCellKeys => _selectedCellKeys;

    public IEnumerable<(int columnIndex, int rowIndex)> SelectedCellsIndexes
    {
        get
        {
            // Scans the whole matrix lazily on each enumeration and yields in column-major order:
            // all rows of column 0, then all rows of column 1, and so on.
            for (var columnIndex = 0; columnIndex < _cellSelection.GetLength(0); columnIndex++)
            {
                for (var rowIndex = 0; rowIndex < _cellSelection.GetLength(1); rowIndex++)
                {
                    if (_cellSelection[columnIndex, rowIndex] == true)
                    {
                        yield return (columnIndex, rowIndex);
                    }
                }
            }
        }
    }

    public ImmutableArray<StructureDimensionKey> SelectedColumnKeys => _selectedColumnKeys;

    public ImmutableHashSet<StructureDimensionKey> SelectedColumnKeysSet => _selectedColumnKeysSet;

    public ImmutableArray<StructureDimensionKey> SelectedRowKeys => _selectedRowKeys;

    public ImmutableHashSet<StructureDimensionKey> SelectedRowKeysSet => _selectedRowKeysSet;

    private static bool[,] CalculateCellMatrix(CellTableResult cellTableResult, ImmutableHashSet<CellStructureKey> selectedCellKeys)
    {
        var cellSelection = new bool[cellTableResult.ColumnCount, cellTableResult.RowCount];

        for (var columnIndex = 0; columnIndex < cellTableResult.ColumnCount; columnIndex++)
        {
            for (var rowIndex = 0; rowIndex < cellTableResult.RowCount; rowIndex++)
            {
                var cell = cellTableResult.GetCell(columnIndex, rowIndex);

                // Positions with no initialized cell are not written directly; they stay false
                // unless a spanning cell visited earlier in the scan covered them.
                if (cell.IsInitialized)
                {
                    var structureKey = cell.TableCell.StructureKey;

                    var isContained = selectedCellKeys.Contains(structureKey);

                    // The span must stay inside the grid: a cell at column 5 with ColumnSpan 2
                    // needs a ColumnCount of at least 7.
                    for (var c = 0; c < cell.ColumnSpan; c++)
                    {
                        for (var r = 0; r < cell.RowSpan; r++)
                        {
                            cellSelection[columnIndex + c, rowIndex + r] = isContained;
                        }
                    }
                }
            }
        }

        return cellSelection;
    }

    /// <summary>
    /// Decides whether a cell counts as selected through its columns. A single-column cell is
    /// selected when its own column key was chosen. A spanning cell needs every initialized cell
    /// along the same row within its span to have a chosen column key. For a cell at column 3 with
    /// ColumnSpan 2, the cells at columns 3 and 4 are checked, and one unchosen column makes the
    /// result false.
    /// </summary>
    private static bool CalculateColumnCellSelection(CellTableResult cellTableResult, ImmutableHashSet<StructureDimensionKey> selectedColumnKeys, int columnIndex, int rowIndex, CellTableResult.Cell cell)
    {
        var isSelected = true;

        if (cell.ColumnSpan <= 1)
        {
            return selectedColumnKeys.Contains(cell.TableCell.StructureKey.ColumnKey);
        }

        for (var c = 0; c < cell.ColumnSpan; c++)
        {
            var mergedCell = cellTableResult.GetCell(columnIndex + c, rowIndex);

            // Uninitialized positions inside the span are ignored, so they neither select nor
            // deselect the cell.
            if (mergedCell.IsInitialized)
            {
                if (!selectedColumnKeys.Contains(mergedCell.TableCell.StructureKey.ColumnKey))
                {
                    isSelected = false;
                }
            }
        }

        return isSelected;
    }

    /// <summary>
    /// Row counterpart of CalculateColumnCellSelection: it walks down the span in the cell's column
    /// and requires every initialized cell there to have a chosen row key.
    /// </summary>
    private static bool CalculateRowCellSelection(CellTableResult cellTableResult, ImmutableHashSet<StructureDimensionKey> selectedRowKeys, int columnIndex, int rowIndex, CellTableResult.Cell cell)
    {
        var isSelected = true;

        if (cell.RowSpan <= 1)
        {
            return selectedRowKeys.Contains(cell.TableCell.StructureKey.RowKey);
        }

        for (var r = 0; r < cell.RowSpan; r++)
        {
            var mergedCell = cellTableResult.GetCell(columnIndex, rowIndex + r);

            if (mergedCell.IsInitialized)
            {
                if (!selectedRowKeys.Contains(mergedCell.TableCell.StructureKey.RowKey))
                {
                    isSelected = false;
                }
            }
        }

        return isSelected;
    }

    /// <summary>
    /// A cell is selected when its key was chosen directly, or when its columns or its rows are
    /// fully chosen according to the two helpers. Only keys of initialized grid cells are added, so
    /// chosen keys that are absent from the table disappear, and a merged cell enters once under
    /// its key.
    /// </summary>
    private static ImmutableHashSet<CellStructureKey> CalculateSelectedCells(CellTableResult cellTableResult, ImmutableHashSet<CellStructureKey> selectedCellKeys, ImmutableHashSet<StructureDimensionKey> selectedColumnKeys, ImmutableHashSet<StructureDimensionKey> selectedRowKeys)
    {
        var selectedCells = ImmutableHashSet.CreateBuilder<CellStructureKey>();

        for (var columnIndex = 0; columnIndex < cellTableResult.ColumnCount; columnIndex++)
        {
            for (var rowIndex = 0; rowIndex < cellTableResult.RowCount; rowIndex++)
            {
                var cell = cellTableResult.GetCell(columnIndex, rowIndex);

                if (cell.IsInitialized)
                {
                    var structureKey = cell.TableCell.StructureKey;

                    if (selectedCellKeys.Contains(structureKey))
                    {
                        selectedCells.Add(structureKey);
                    }
                    else if (CalculateColumnCellSelection(cellTableResult, selectedColumnKeys, columnIndex, rowIndex, cell) || CalculateRowCellSelection(cellTableResult, selectedRowKeys, columnIndex, rowIndex, cell))
                    {
                        selectedCells.Add(structureKey);
                    }
                }
            }
        }

        return selectedCells.ToImmutable();
    }

    /// <summary>
    /// A column is kept when its key was chosen and the table's Columns also contain it, or when
    /// every matrix position in it is selected, so picking all of its cells one by one also selects
    /// the column. Results follow structure order. The builder capacity is only an initial size,
    /// and the result may be longer. With RowCount 0 the inner loop never runs, so every column is
    /// added.
    /// </summary>
    private ImmutableArray<StructureDimensionKey> CalculateSelectedColumns(CellTableResult cellTableResult, ImmutableHashSet<StructureDimensionKey> selectedColumnKeys)
    {
        var selectedColumns = ImmutableArray.CreateBuilder<StructureDimensionKey>(selectedColumnKeys.Count);

        for (var columnIndex = 0; columnIndex < cellTableResult.ColumnCount; columnIndex++)
        {
            // Requires Structure.Columns to have at least ColumnCount entries, aligned with the
            // matrix columns.
            var columnKey = cellTableResult.Structure.Columns[columnIndex].StructureKey;

            if (selectedColumnKeys.Contains(columnKey) && cellTableResult.Columns.Contains(columnKey))
            {
                selectedColumns.Add(columnKey);
            }
            else
            {
                var isAnySelection = true;

                for (var rowIndex = 0; rowIndex < cellTableResult.RowCount; rowIndex++)
                {
                    if (_cellSelection[columnIndex, rowIndex] == false)
                    {
                        isAnySelection = false;

                        break;
                    }
                }

                if (isAnySelection)
                {
                    selectedColumns.Add(columnKey);
                }
            }
        }

        return selectedColumns.ToImmutable();
    }

    /// <summary>
    /// Row counterpart of CalculateSelectedColumns, with the same two ways for a row to be selected
    /// and the same edge case when ColumnCount is 0.
    /// </summary>
    private ImmutableArray<StructureDimensionKey> CalculateSelectedRows(CellTableResult cellTableResult, ImmutableHashSet<StructureDimensionKey> selectedRowKeys)
    {
        var selectedRows = ImmutableArray.CreateBuilder<StructureDimensionKey>(selectedRowKeys.Count);

        for (var rowIndex = 0; rowIndex < cellTableResult.RowCount; rowIndex++)
        {
            var rowKey = cellTableResult.Structure.Rows[rowIndex].StructureKey;

            if (selectedRowKeys.Contains(rowKey) && cellTableResult.Rows.Contains(rowKey))
            {
                selectedRows.Add(rowKey);
            }
            else
            {
                var isAnySelection = true;

                for (var columnIndex = 0; columnIndex < cellTableResult.ColumnCount; columnIndex++)
                {
                    if (_cellSelection[columnIndex, rowIndex] == false)
                    {
                        isAnySelection = false;

                        break;
                    }
                }

                if (isAnySelection)
                {
                    selectedRows.Add(rowKey);
                }
            }
        }

        return selectedRows.ToImmutable();
    }

    /// <summary>
    /// Walks all of Structure.Columns rather than ColumnCount, and returns the structure positions
    /// of selected keys in ascending order.
    /// </summary>
    public ImmutableArray<int> GetSelectedColumnIndices()
    {
        var selectedColumns = ImmutableArray.CreateBuilder<int>(_selectedColumnKeys.Length);

        for (var structureColumnIndex = 0; structureColumnIndex < CellTableResult.Structure.Columns.Length; structureColumnIndex++)
        {
            var columnKey = CellTableResult.Structure.Columns[structureColumnIndex].StructureKey;

            if (IsColumnSelected(columnKey))
            {
                selectedColumns.Add(structureColumnIndex);
            }
        }

        return selectedColumns.ToImmutable();
    }

    /// <summary>
    /// Same as GetSelectedColumnIndices, applied to Structure.Rows.
    /// </summary>
    public ImmutableArray<int> GetSelectedRowIndices()
    {
        var selectedRows = ImmutableArray.CreateBuilder<int>(_selectedRowKeys.Length);

        for (var structureRowIndex = 0; structureRowIndex < CellTableResult.Structure.Rows.Length; structureRowIndex++)
        {
            var rowKey = CellTableResult.Structure.Rows[structureRowIndex].StructureKey;

            if (IsRowSelected(rowKey))
            {
                selectedRows.Add(structureRowIndex);
            }
        }

        return selectedRows.ToImmutable();
    }

    /// <summary>
    /// Only upper bounds are checked: indices at or beyond the grid size return false, so callers
    /// must pass non-negative indices.
    /// </summary>
    public bool IsCellSelected(int columnIndex, int rowIndex)
    {
        if (columnIndex >= _cellSelection.GetLength(0))
        {
            return false;
        }

        if (rowIndex >= _cellSelection.GetLength(1))
        {
            return false;
        }

        return _cellSelection[columnIndex, rowIndex];
    }

    /// <summary>
    /// Maps the matrix column to its structure key and checks the cached set, so columns implied by
    /// fully selected cells count as selected as well.
    /// </summary>
    public bool IsColumnSelected(int columnIndex)
    {
        if (columnIndex >= CellTableResult.ColumnCount)
        {
            return false;
        }

        var structureKey = CellTableResult.Structure.Columns[columnIndex].StructureKey;

        return _selectedColumnKeysSet.Contains(structureKey);
    }

    public bool IsColumnSelected(StructureDimensionKey columnKey)
    {
        return _selectedColumnKeysSet.Contains(columnKey);
    }

    /// <summary>
    /// Counts selected positions in the matrix, so merged cells count once per covered position.
    /// The result is true only when that number equals ColumnCount times RowCount.
    /// </summary>
    public bool IsEveryCellSelected()
    {
        var possibleCellSelectionCount = CellTableResult.ColumnCount * CellTableResult.RowCount;
        var selectedCellCount = SelectedCellsIndexes.Count();

        return possibleCellSelectionCount == selectedCellCount;
    }

    /// <summary>
    /// With 2 selected columns and 4 rows, this is true only when exactly 8 positions are selected. An
    /// empty selection returns false, because otherwise 0 × rows = 0 would report true.
    /// </summary>
    public bool IsOnlyColumnsSelected()
    {
        if (SelectedCellCount == 0)
        {
            return false;
        }

        var rowCount = CellTableResult.RowCount;

        // With two full columns plus one extra cell in a 4-row table, this compares 2 × 4 = 8
        // against 9 positions, so the result is false.
        return SelectedColumnKeys.Length * rowCount == SelectedCellsIndexes.Count();
    }

    /// <summary>
    /// This is the row form of IsOnlyColumnsSelected: the number of selected rows times the column
    /// count must equal the selected position count. An empty selection returns false.
    /// </summary>
    public bool IsOnlyRowsSelected()
    {
        if (SelectedCellCount == 0)
        {
            return false;
        }

        var columnCount = CellTableResult.ColumnCount;

        return SelectedRowKeys.Length * columnCount == SelectedCellsIndexes.Count();
    }

    public bool IsRowSelected(int rowIndex)
    {
        if (rowIndex >= CellTableResult.RowCount)
        {
            return false;
        }

        var structureKey = CellTableResult.Structure.Rows[rowIndex].StructureKey;

        return _selectedRowKeysSet.Contains(structureKey);
    }

    public bool IsRowSelected(StructureDimensionKey rowKey)
    {
        return _selectedRowKeysSet.Contains(rowKey);
    }

    /// <summary>
    /// Looks up the resolved keys, so a cell selected only through its column or row also returns
    /// true.
    /// </summary>
    public bool IsSelected(CellStructureKey structureKey)
    {
        return _selectedCellKeys.Contains(structureKey);
    }
}
