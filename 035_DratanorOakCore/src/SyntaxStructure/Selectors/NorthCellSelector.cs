/*
 * Matches a node when the cell directly above it satisfies a wrapped selector. For a horizontal
 * border, that cell sits at the border's column in the row just before its row gap. For anything
 * inside a cell, it sits at the cell's column in the previous row. The neighbour is looked up
 * through the parent path's GetCellChildAtIndex, and the inner selector then runs on that
 * neighbour's path.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector that matches cells that are north of the current cell.
/// </summary>
public sealed class NorthCellSelector : ISyntaxNodeSelector
{
    /// <summary>
    /// The wrapped selector judges the neighbouring cell, not the current node.
    /// </summary>
    private readonly ISyntaxNodeSelector _innerSelector;

    public NorthCellSelector(ISyntaxNodeSelector innerSelector)
    {
        _innerSelector = innerSelector ?? throw new ArgumentNullException(nameof(innerSelector));
    }

    /// <inheritdoc/>
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is HorizontalBorderSyntaxAnnotation horizontalBorderSyntaxAnnotation)
        {
            // Gap 0 lies above the first row, so no cell exists to its north.
            if (horizontalBorderSyntaxAnnotation.RowGapIndex == 0) // Top edge
                return false;

            if (path.Parent != null)
            {
                // A border at row gap 3 in column 1 looks up the cell at column 1, row 2.
                var northWestPath = path.Parent!.GetCellChildAtIndex(horizontalBorderSyntaxAnnotation.ColumnIndex, horizontalBorderSyntaxAnnotation.RowGapIndex - 1);

                if (northWestPath != null)
                {
                    return _innerSelector.Accepts(northWestPath, ambientContext, propertyResolver);
                }
            }
        }
        else if (path.GetClosest<CellSyntaxAnnotation>() is { } closestCell &&
            closestCell.Current.Annotation is CellSyntaxAnnotation cellSyntaxAnnotation)
        {
            if (closestCell.Parent != null)
            {
                // For a cell in row 0 this asks for row -1, and only a non-null result reaches the
                // inner selector.
                var northWestPath = closestCell.Parent!.GetCellChildAtIndex(cellSyntaxAnnotation.ColumnIndex, cellSyntaxAnnotation.RowIndex - 1);

                if (northWestPath != null)
                {
                    return _innerSelector.Accepts(northWestPath, ambientContext, propertyResolver);
                }
            }
        }

        // Any other node, a missing parent or a missing neighbour ends here as no match.
        return false;
    }
}
