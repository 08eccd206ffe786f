/*
 * Hands the decision to an inner selector, applied to the cell to the left of the node rather than
 * to the node itself. A vertical border names its left neighbour directly through its column gap
 * index. Any other node is first lifted to the closest cell found from its path, and that cell's
 * column index minus one picks the neighbour in the same row.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class WestCellSelector : ISyntaxNodeSelector
    {
        private readonly ISyntaxNodeSelector _innerSelector;
        public WestCellSelector(ISyntaxNodeSelector innerSelector)
        {
            // A null inner selector is refused at construction, so Accepts can call it without
            // further checks.
            _innerSelector = innerSelector ?? throw new System.ArgumentNullException(nameof(innerSelector));
        }
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (path.Current.Annotation is VerticalBorderSyntaxAnnotation b)
            {
                // Gap 0 is the left edge, with no cell before it. A border at gap 3 instead looks
                // up the cell at column 2 in the border's row, among the children of the border's
                // parent.
                if (b.ColumnGapIndex == 0) return false;
                if (path.Parent.HasValue)
                {
                    var r = path.Parent.Value.GetCellChildAtIndex(b.ColumnGapIndex - 1, b.RowIndex);
                    if (r != null) return _innerSelector.Accepts(r, ambientContext, propertyResolver);
                }
            }
            else
            {
                // Nodes inside a cell, such as text, resolve to that cell. For example, a cell at
                // column 4, row 1 asks the inner selector about column 3, row 1.
                var closestPath = path.GetClosest<CellSyntaxAnnotation>();
                if (closestPath.HasValue)
                {
                    var candidateCellAnnotation = (CellSyntaxAnnotation)closestPath.Value.Current.Annotation;
                    if (closestPath.Value.Parent.HasValue)
                    {
                        var r = closestPath.Value.Parent.Value.GetCellChildAtIndex(candidateCellAnnotation.ColumnIndex - 1, candidateCellAnnotation.RowIndex);
                        if (r != null) return _innerSelector.Accepts(r, ambientContext, propertyResolver);
                    }
                }
            }
            // Reached when the node has no cell, a parent is missing, or no neighbour cell is
            // found at the computed index.
            return false;
        }
    }
}
