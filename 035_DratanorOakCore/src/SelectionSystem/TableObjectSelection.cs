using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// Represents a selection within a table object in a page object.
/// </summary>
public sealed record TableObjectSelection(
    ImmutableList<CellSelection> CellSelections,
    ImmutableList<DimensionSelection> ColumnSelections,
    ImmutableList<ModifierSelection> ModifierSelections,
    ImmutableList<NodeSelection> NodeSelections,
    PageObjectKey PageObjectKey,
    PlotSelection PlotSelection,
    ImmutableList<DimensionSelection> RowSelections)
    : IPageObjectSelection, IModifiablePageObjectSelection, IPlotObjectSelection
{
    /// <summary>
    /// Creates an empty table object selection.
    /// </summary>
    /// <param name="pageObjectKey">The key that uniquely identifies the table object selection within the page</param>
    /// <returns>An empty table object selection</returns>
    public static TableObjectSelection Create(PageObjectKey pageObjectKey) =>
        new TableObjectSelection(
            pageObjectKey,
            ImmutableList<CellSelection>.Empty,
            ImmutableList<DimensionSelection>.Empty,
            ImmutableList<DimensionSelection>.Empty,
            ImmutableList<ModifierSelection>.Empty,
            PlotSelection.Create(),
            ImmutableList<NodeSelection>.Empty
        );
    
    /// <summary>
    /// Private constructor taking the key first, so Create and ClearSelection can list it in their
    /// own order; it forwards every argument to the primary constructor by position, so swapping
    /// two same-typed lists here silently swaps rows and columns.
    /// </summary>
    private TableObjectSelection(
        PageObjectKey pageObjectKey,
        ImmutableList<CellSelection> cellSelections,
        ImmutableList<DimensionSelection> columnSelections,
        ImmutableList<DimensionSelection> rowSelections,
        ImmutableList<ModifierSelection> modifierSelections,
        PlotSelection plotSelection,
        ImmutableList<NodeSelection> nodeSelections
    ) : this (
        cellSelections,
        columnSelections,
        modifierSelections,
        nodeSelections,
        pageObjectKey,
        plotSelection,
        rowSelections)
    {
    }

    /// <summary>
    /// Explicit interface member so callers holding only IPlotObjectSelection still get a
    /// TableObjectSelection back, with every other list kept as it is.
    /// </summary>
    IPlotObjectSelection IPlotObjectSelection.WithPlotSelection(PlotSelection plotSelection) =>
        WithPlotSelection(plotSelection);

    /// <summary>
    /// Clears all selections - rows/columns and cells
    /// </summary>
    /// <returns>A new selection where there are no rows/columns/cells selected</returns>
    public TableObjectSelection ClearSelection() => new TableObjectSelection(
        PageObjectKey,
        ImmutableList<CellSelection>.Empty,
        ImmutableList<DimensionSelection>.Empty,
        ImmutableList<DimensionSelection>.Empty,
        ImmutableList<ModifierSelection>.Empty,
        PlotSelection.Create(),
        ImmutableList<NodeSelection>.Empty
        );

    /// <summary>
    /// Deselects cells from the table object selection
    /// </summary>
    /// <param name="cellsToDeselect">Set of all cells to deselect</param>
    /// <returns>New table object selection with the cells removed (<see cref="CellSelections"/>)</returns>
    public TableObjectSelection DeselectCells(IEnumerable<CellSelection> cellsToDeselect)
    {
        // Going through a hash set drops duplicate cells and loses the list order, so the result
        // order is whatever the set yields.
        var cellSelectionSet = CellSelections
            .ToImmutableHashSet();

        // Cells not currently selected are ignored; an empty input leaves the cells unchanged
        // apart from the deduplication and reordering.
        cellSelectionSet = cellSelectionSet.Except(cellsToDeselect);

        // Only cells change here; rows, columns, modifiers, nodes and the plot selection are
        // carried over untouched.
        return WithCells(cellSelectionSet.ToImmutableList());
    }

    /// <summary>
    /// Deselects columns from the table object selection
    /// </summary>
    /// <param name="columnsToRemove">Set of all columns to deselect</param>
    /// <returns>New table object selection with the columns removed (<see cref="ColumnSelections"/>)</returns>
    internal TableObjectSelection DeselectColumns(IEnumerable<DimensionSelection> columnsToRemove)
    {
        // Columns are removed by full equality, but cells are removed by column key only, so the
        // two sets can differ.
        var columnSelectionSet = ColumnSelections.ToImmutableHashSet();
        // Built once so the cell filter below does a hash lookup per cell instead of rescanning
        // the input.
        var columnKeysToRemove = columnsToRemove.Select(x => x.StructureDimensionKey).ToImmutableHashSet();

        // The input is enumerated twice, once for keys and once here, so a one-shot sequence would
        // give an empty removal on this pass.
        var columnsModel = WithColumns(columnSelectionSet.Except(columnsToRemove).ToImmutableList());
        // Any cell in a removed column is dropped, even if that cell was selected on its own;
        // cells keep their original order here.
        var cells = CellSelections.Where(x => !columnKeysToRemove.Contains(x.CellStructureKey.ColumnKey));

        // Cells are applied to the model that already has the new columns, so both changes end up
        // in one result.
        return columnsModel.WithCells(cells.ToImmutableList());
    }

    /// <summary>
    /// Deselects rows from the table object selection
    /// </summary>
    /// <param name="rowsToRemove">Set of all rows to deselect</param>
    /// <returns>New table object selection with the rows removed (<see cref="RowSelections"/>)</returns>
    internal TableObjectSelection DeselectRows(IEnumerable<DimensionSelection> rowsToRemove)
    {
        // Rows are removed by full equality, but cells are removed by row key only.
        var rowSelectionSet = RowSelections.ToImmutableHashSet();
        // The input is enumerated twice, here and in the Except below, so it should be a
        // collection rather than a one-shot sequence.
        var rowKeysToRemove = rowsToRemove.Select(x => x.StructureDimensionKey).ToImmutableHashSet();

        // Surviving rows come from a hash set, so their order may differ from RowSelections.
        var rowsModel = WithRows(rowSelectionSet.Except(rowsToRemove).ToImmutableList());
        // Any cell in a removed row is dropped, even if that cell was selected on its own.
        var cells = CellSelections.Where(x => !rowKeysToRemove.Contains(x.CellStructureKey.RowKey));

        return rowsModel.WithCells(cells.ToImmutableList());
    }


    /// <summary>
    /// Selects cells in the table object selection
    /// </summary>
    /// <param name="cellSelectionsToAdd">Set of all cells to select</param>
    /// <returns>New table object selection with the cells added (<see cref="CellSelections"/>)</returns>
    public TableObjectSelection SelectCells(IEnumerable<CellSelection> cellSelectionsToAdd)
    {
        // The union goes through a set, so selecting an already selected cell adds no duplicate,
        // though list order may change.
        var cellSelectionSet = CellSelections
            .ToImmutableHashSet();

        cellSelectionSet = cellSelectionSet.Union(cellSelectionsToAdd);

        return WithCells(cellSelectionSet.ToImmutableList());
    }

    /// <summary>
    /// Selects columns in the table object selection
    /// </summary>
    /// <param name="columnSelectionsToAdd">Set of all columns to select</param>
    /// <returns>New table object selection with the columns added (<see cref="ColumnSelections"/>)</returns>
    public TableObjectSelection SelectColumns(IEnumerable<DimensionSelection> columnSelectionsToAdd)
    {
        // Re-selecting a column already present has no effect beyond possible reordering.
        var columnSelectionSet = ColumnSelections
            .ToImmutableHashSet();

        // Selecting columns does not add or remove any cells.
        columnSelectionSet = columnSelectionSet.Union(columnSelectionsToAdd);

        return WithColumns(columnSelectionSet.ToImmutableList());
    }

    /// <summary>
    /// Selects rows in the table object selection
    /// </summary>
    /// <param name="rowSelectionsToAdd">Set of all rows to select</param>
    /// <returns>New table object selection with the rows added (<see cref="RowSelections"/>)</returns>
    public TableObjectSelection SelectRows(IEnumerable<DimensionSelection> rowSelectionsToAdd)
    {
        // Re-selecting a row already present has no effect beyond possible reordering.
        var rowSelectionSet = RowSelections
            .ToImmutableHashSet();

        // Selecting rows does not add or remove any cells.
        rowSelectionSet = rowSelectionSet.Union(rowSelectionsToAdd);

        return WithRows(rowSelectionSet.ToImmutableList());
    }

    /// <summary>
    /// Copy of <see cref="TableObjectSelection"/> with the given cell selections
    /// </summary>
    /// <param name="cells">Immutable list of cell selections</param>
    /// <returns>Table object selection with set cell selections (<see cref="CellSelections"/>)</returns>
    public TableObjectSelection WithCells(
        ImmutableList<CellSelection> cells) =>
        this with { CellSelections = cells };

    /// <summary>
    /// Copy of <see cref="TableObjectSelection"/> with the given column selections
    /// </summary>
    /// <param name="columns">Immutable list of column selections</param>
    /// <returns>Table object selection with set column selections (<see cref="ColumnSelections"/>)</returns>
    public TableObjectSelection WithColumns(
        ImmutableList<DimensionSelection> columns) =>
        this with { ColumnSelections = columns };

    /// <summary>
    /// <inheritdoc cref="IModifiablePageObjectSelection.WithModifiers"/>
    /// </summary>
    /// <param name="modifierSelections">Immutable list of modifier selections</param>
    /// <returns>Table object selection with set modifier selections (<see cref="ModifierSelections"/>)</returns>
    public TableObjectSelection WithModifiers(
        ImmutableList<ModifierSelection> modifierSelections) =>
        this with { ModifierSelections = modifierSelections };

    /// <summary>
    /// <inheritdoc cref="IModifiablePageObjectSelection.WithNodeSelections"/>
    /// </summary>
    /// <param name="nodeSelections">Immutable list of node selections</param>
    /// <returns>Table object selection with set node selections (<see cref="NodeSelections"/>)</returns>
    public TableObjectSelection WithNodeSelections(
        ImmutableList<NodeSelection> nodeSelections) =>
        this with { NodeSelections = nodeSelections };

    /// <summary>
    /// Copy-constructor overload of <see cref="TableObjectSelection"/> also setting modifier selections
    /// </summary>
    /// <param name="nodeSelections">Immutable list of node selections</param>
    /// <param name="modifierSelections">Immutable list of modifier selections</param>
    /// <returns>Table object selection with set node (<see cref="NodeSelections"/>) and modifier selections (<see cref="ModifierSelections"/>)</returns>
    public TableObjectSelection WithNodeSelectionsAndModifiers(
        ImmutableList<NodeSelection> nodeSelections,
        ImmutableList<ModifierSelection> modifierSelections) =>
        this with { NodeSelections = nodeSelections, ModifierSelections = modifierSelections };

    /// <summary>
    /// Overload of <see cref="TableObjectSelection"/> also setting plot selection
    /// </summary>
    /// <param name="nodeSelections">Immutable list of node selections</param>
    /// <param name="plotSelection">Plot selection (<see cref="PlotSelection"/>)</param>
    /// <returns>Table object selection with set node (<see cref="NodeSelections"/>) and plot selection (<see cref="PlotSelection"/>)</returns>
    public TableObjectSelection WithNodeSelectionsAndPlotSelection(
        ImmutableList<NodeSelection> nodeSelections,
        PlotSelection plotSelection) =>
        this with { NodeSelections = nodeSelections, PlotSelection = plotSelection };

    /// <summary>
    /// Overload of <see cref="TableObjectSelection"/> also setting plot selection
    /// </summary>
    /// <param name="plotSelection">Plot selection (<see cref="PlotSelection"/>)</param>
    /// <returns>Table object selection with set plot selection (<see cref="PlotSelection"/>)</returns>
    public TableObjectSelection WithPlotSelection(PlotSelection plotSelection) =>
        this with { PlotSelection = plotSelection };

    /// <summary>
    /// Copy of <see cref="TableObjectSelection"/> with the given row selections
    /// </summary>
    /// <param name="rows">Immutable list of row selections</param>
    /// <returns>Table object selection with set row selections (<see cref="RowSelections"/>)</returns>
    public TableObjectSelection WithRows(
        ImmutableList<DimensionSelection> rows) =>
        this with { RowSelections = rows };
}
