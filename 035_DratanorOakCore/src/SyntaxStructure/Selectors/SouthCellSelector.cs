/*
 * Matches a node when the inner selector accepts the cell directly below it. A horizontal border
 * looks up the cell at its column and row gap index among its parent's children. Any other node is
 * lifted to its enclosing cell, whose parent supplies the cell one row down. If no such cell
 * exists, the node does not match.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using System;

using SyntaxStructure.Annotations;

public sealed class SouthCellSelector : ISyntaxNodeSelector
{
    readonly ISyntaxNodeSelector _innerSelector;

    public SouthCellSelector(ISyntaxNodeSelector innerSelector)
        => _innerSelector = innerSelector ?? throw new ArgumentNullException(nameof(innerSelector));

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is HorizontalBorderSyntaxAnnotation horizontalBorderAnnotation)
        {
            if (path.Parent is { } parent)
            {
                if (parent.GetCellChildAtIndex(horizontalBorderAnnotation.ColumnIndex, horizontalBorderAnnotation.RowGapIndex) is { } southCell)
                {
                    return _innerSelector.Accepts(southCell, ambientContext, propertyResolver);
                }
            }
        }
        else if (path.GetClosest<CellSyntaxAnnotation>() is { } cell)
        {
            var cellAnnotation = (CellSyntaxAnnotation)cell.Current.Annotation;

            if (cell.Parent is { } parent)
            {
                // Example: a node in the cell at column 1, row 3 is judged by the inner selector
                // on column 1, row 4.
                if (parent.GetCellChildAtIndex(cellAnnotation.ColumnIndex, cellAnnotation.RowIndex + 1) is { } southCell)
                {
                    return _innerSelector.Accepts(southCell, ambientContext, propertyResolver);
                }
            }
        }

        return false;
    }
}
