/*
 * Applies one selection gesture on a syntax node inside a table page object and returns the
 * resulting page selection. Resolve ignores nodes without a selectable annotation. Otherwise it
 * takes the table's current node selections, or a fresh table selection, and passes them with the
 * mode to ResolveNodeSelections. Union toggles the node, Range extends from the first current
 * selection as anchor, and every other mode makes the node the sole selection. The returned page
 * selection holds only this table's selection.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Immutable;
namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class NodeSelectionProcess : ISelectionProcess
{
    /// <summary>
    /// The target node, used as the clicked end when a range is built.
    /// </summary>
    private readonly ISyntaxNodePath _nodePath;
    private readonly PageObjectKey _pageObjectKey;
    private readonly SelectionMode _selectionMode;

    public NodeSelectionProcess(
        PageObjectKey pageObjectKey,
        ISyntaxNodePath nodePath,
        SelectionMode selectionMode)
    {
        _pageObjectKey = pageObjectKey;
        _nodePath = nodePath;
        _selectionMode = selectionMode;
    }

    /// <summary>
    /// Only Range mode needs the ordered selectable paths, so other modes and a missing table
    /// result get null. Paths keep FlattenToPaths order, and the linear fallback in ResolveRange
    /// walks that order.
    /// </summary>
    private static ImmutableArray<ISyntaxNodePath>? GetSelectableNodePaths(
        TableObjectSelectionResult tableSelectionResult,
        SelectionMode selectionMode) => selectionMode != SelectionMode.Range
            ? null
            : tableSelectionResult is null
                ? null
                : tableSelectionResult.TableObjectResult.Package.SyntaxTree.FlattenToPaths()
                    .Where(x => x.Current.Annotation is ISelectableAnnotation)
                    .ToImmutableArray();

    /// <summary>
    /// Direct, Cycle and any unlisted mode behave alike: the node becomes the only selection.
    /// </summary>
    private static ImmutableList<NodeSelection> ResolveNodeSelections(
        ImmutableList<NodeSelection> currentNodeSelections,
        ISyntaxNodePath nodePath,
        SelectionMode selectionMode,
        ImmutableArray<ISyntaxNodePath>? selectableNodePaths) => selectionMode switch {
            SelectionMode.Union => Toggle(currentNodeSelections, nodePath),
            SelectionMode.Direct => CreateSingleSelection(nodePath),
            SelectionMode.Cycle => CreateSingleSelection(nodePath),
            SelectionMode.Range => ResolveRange(currentNodeSelections, selectableNodePaths, nodePath),
            _ => CreateSingleSelection(nodePath)
        };

    private static ImmutableList<NodeSelection> CreateSingleSelection(ISyntaxNodePath nodePath) =>
        ImmutableList.Create(new NodeSelection(nodePath));

    private static ImmutableList<NodeSelection> ResolveRange(
        ImmutableList<NodeSelection> currentNodeSelections,
        ImmutableArray<ISyntaxNodePath>? selectableNodePaths,
        ISyntaxNodePath nodePath)
    {
        // Null, default or empty paths, or no current selection to anchor from, reduce the range
        // to a single selection.
        if (selectableNodePaths is not { IsDefaultOrEmpty: false }) {
            return CreateSingleSelection(nodePath);
        }

        var anchorPath = currentNodeSelections.FirstOrDefault()?.NodePath;
        if (anchorPath is null) {
            return CreateSingleSelection(nodePath);
        }

        var paths = selectableNodePaths.Value;
        // Cell ranges win: when both ends lie in cells the result is a rectangle, not a run in
        // document order.
        if (TryResolveRectangularCellRange(paths, anchorPath, nodePath, out var rangeSelection)) {
            return rangeSelection;
        }

        var anchorIndex = FindNodePathIndex(paths, anchorPath);
        var clickedIndex = FindNodePathIndex(paths, nodePath);
        // With either end missing from the list, or both ends on the same node, there is nothing
        // to span.
        if (anchorIndex < 0 || clickedIndex < 0) {
            return CreateSingleSelection(nodePath);
        }

        if (anchorIndex == clickedIndex) {
            return CreateSingleSelection(nodePath);
        }

        // Walks inclusively from the anchor index to the clicked index in either direction, so the
        // anchor stays first for the next range click. For example, anchor 5 and clicked 2 give
        // paths 5, 4, 3, 2.
        var builder = ImmutableList.CreateBuilder<NodeSelection>();
        var direction = anchorIndex < clickedIndex ? 1 : -1;
        for (var i = anchorIndex; ; i += direction) {
            builder.Add(new NodeSelection(paths[i]));
            if (i == clickedIndex) {
                break;
            }
        }

        return builder.ToImmutable();
    }

    private static bool TryResolveRectangularCellRange(
        ImmutableArray<ISyntaxNodePath> selectableNodePaths,
        ISyntaxNodePath anchorPath,
        ISyntaxNodePath clickedPath,
        out ImmutableList<NodeSelection> rangeSelection)
    {
        rangeSelection = ImmutableList<NodeSelection>.Empty;

        if (!TryGetCellCoordinates(anchorPath, out var anchorColumn, out var anchorRow)
            || !TryGetCellCoordinates(clickedPath, out var clickedColumn, out var clickedRow)) {
            return false;
        }

        // Bounding box of the two cells. For example, anchor at column 1 row 2 and clicked at
        // column 3 row 0 cover columns 1 to 3 and rows 0 to 2.
        var minColumn = Math.Min(anchorColumn, clickedColumn);
        var maxColumn = Math.Max(anchorColumn, clickedColumn);
        var minRow = Math.Min(anchorRow, clickedRow);
        var maxRow = Math.Max(anchorRow, clickedRow);

        var builder = ImmutableList.CreateBuilder<NodeSelection>();
        // The anchor is added first and skipped in the loop, so it stays at index 0, where
        // ResolveRange reads the anchor. It is added only if it is itself selectable.
        if (ContainsNodePath(selectableNodePaths, anchorPath)) {
            builder.Add(new NodeSelection(anchorPath));
        }

        foreach (var candidate in selectableNodePaths) {
            if (candidate.NodePathIsSame(anchorPath)) {
                continue;
            }

            if (!TryGetCellCoordinates(candidate, out var candidateColumn, out var candidateRow)) {
                continue;
            }

            if (candidateColumn < minColumn
                || candidateColumn > maxColumn
                || candidateRow < minRow
                || candidateRow > maxRow) {
                continue;
            }

            builder.Add(new NodeSelection(candidate));
        }

        rangeSelection = builder.ToImmutable();
        // False when nothing fell inside the box, so ResolveRange falls back to index order.
        return !rangeSelection.IsEmpty;
    }

    /// <summary>
    /// Reads column and row from the closest cell annotation of the path. Without one, both are -1
    /// and the result is false.
    /// </summary>
    private static bool TryGetCellCoordinates(ISyntaxNodePath path, out int columnIndex, out int rowIndex)
    {
        var closestCell = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
        if (closestCell is null) {
            columnIndex = -1;
            rowIndex = -1;
            return false;
        }

        columnIndex = closestCell.ColumnIndex;
        rowIndex = closestCell.RowIndex;
        return true;
    }

    /// <summary>
    /// Index of the first path that matches by NodePathIsSame, or -1.
    /// </summary>
    private static int FindNodePathIndex(ImmutableArray<ISyntaxNodePath> paths, ISyntaxNodePath path)
    {
        for (var i = 0; i < paths.Length; i++) {
            if (paths[i].NodePathIsSame(path)) {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Removes the node if any current selection matches it, dropping duplicates too; otherwise
    /// appends it.
    /// </summary>
    private static ImmutableList<NodeSelection> Toggle(
        ImmutableList<NodeSelection> currentNodeSelections,
        ISyntaxNodePath nodePath) =>
        currentNodeSelections.Any(x => nodePath.NodePathIsSame(x.NodePath))
            ? currentNodeSelections.RemoveAll(x => nodePath.NodePathIsSame(x.NodePath))
            : currentNodeSelections.Add(new NodeSelection(nodePath));

    private static bool ContainsNodePath(
        ImmutableArray<ISyntaxNodePath> paths,
        ISyntaxNodePath nodePath) =>
        paths.Any(x => x.NodePathIsSame(nodePath));

    public PageSelection Resolve(PageSelectionResult input)
    {
        // Gestures on non-selectable nodes return the page selection unchanged.
        if (_nodePath.Current.Annotation is not ISelectableAnnotation) {
            return input.Selection;
        }

        var tableSelectionResult = input.FindPageObjectResult<TableObjectSelectionResult>(_pageObjectKey);
        var tableObjectSelection = tableSelectionResult?.TableObjectSelection
            ?? TableObjectSelection.Create(_pageObjectKey);
        var selectableNodePaths = GetSelectableNodePaths(tableSelectionResult, _selectionMode);
        var resolvedNodeSelections = ResolveNodeSelections(
            tableObjectSelection.NodeSelections,
            _nodePath,
            _selectionMode,
            selectableNodePaths);
        // Toggling off the last node leaves an empty list, which clears the table selection.
        if (resolvedNodeSelections.IsEmpty) {
            var emptySelection = tableObjectSelection.ClearSelection();
            return PageSelection.Create(ImmutableList.Create(emptySelection));
        }

        var newSelection = tableObjectSelection.WithNodeSelections(resolvedNodeSelections);
        return PageSelection.Create(ImmutableList.Create(newSelection));
    }
}
