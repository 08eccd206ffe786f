/*
 * Judges a node by the cell to its left: a vertical border looks up the cell before its column
 * gap, any other node looks up the column before its enclosing cell, and the inner selector
 * decides on that cell's path. Every failed lookup ends in false.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class WestCellSelector : ISyntaxNodeSelector
{
    readonly ISyntaxNodeSelector _innerSelector;

    public WestCellSelector(ISyntaxNodeSelector innerSelector)
    {
        // A null inner selector is rejected at construction, so Accepts never calls through null.
        _innerSelector = innerSelector ?? throw new ArgumentNullException(nameof(innerSelector));
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is VerticalBorderSyntaxAnnotation verticalBorder)
        {
            var priorCellIndex = verticalBorder.ColumnGapIndex;
            // Gap index 0 has no cell before it, so nothing to the west can match.
            if (priorCellIndex == 0)
            {
                return false;
            }
            if (path.Parent != null)
            {
                // Gap index k resolves to column k-1 in the border's row, e.g. gap 2 hands column
                // 1 to the inner selector.
                var westCell = path.Parent.GetCellChildAtIndex(priorCellIndex - 1, verticalBorder.RowIndex);
                if (westCell is not null)
                {
                    return _innerSelector.Accepts(westCell, ambientContext, propertyResolver);
                }
            }
        }
        else
        {
            
            // Other nodes use the nearest cell annotation, so content inside a cell is judged by
            // the cell left of that cell.
            var cellPath = path.GetClosest<CellSyntaxAnnotation>();
            if (cellPath is not null)
            {
                var cellAnnotation = (CellSyntaxAnnotation)cellPath.Current.Annotation;
                if (cellPath.Parent != null)
                {
                    // Column 3 of row 5 looks up column 2 of row 5 under the same parent.
                    var westCell = cellPath.Parent.GetCellChildAtIndex(cellAnnotation.ColumnIndex-1, cellAnnotation.RowIndex);
                    if (westCell is not null)
                    {
                        return _innerSelector.Accepts(westCell, ambientContext, propertyResolver);
                    }
                }
            }
        }
        // A missing parent, no enclosing cell or no cell at the computed index all reach this
        // false.
        return false;
    }
}
