/*
 * Redirects a node to the cell on its east side and lets the wrapped selector decide on that cell:
 * a vertical border uses its column gap index and row, any other node inside a cell uses that
 * cell's column plus one, each looked up among the children of the border's or cell's parent.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class EastCellSelector : ISyntaxNodeSelector
    {
        private readonly ISyntaxNodeSelector _innerSelector;

        public EastCellSelector(ISyntaxNodeSelector innerSelector)
        {
            _innerSelector = innerSelector ?? throw new System.ArgumentNullException(nameof(innerSelector));
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (path.Current.Annotation is VerticalBorderSyntaxAnnotation border)
            {
                if (path.Parent.HasValue)
                {
                    // The gap index serves directly as the east cell's column index.
                    var cell = path.Parent.Value.GetCellChildAtIndex(border.ColumnGapIndex, border.RowIndex);

                    if (cell != null)
                        return _innerSelector.Accepts(cell, ambientContext, propertyResolver);
                }
            }
            else
            {
                var annotation = path.GetClosest<CellSyntaxAnnotation>();

                if (annotation.HasValue)
                {
                    var cellPath = annotation.Value;
                    var cellAnnotation = (CellSyntaxAnnotation)cellPath.Current.Annotation;

                    if (cellPath.Parent.HasValue)
                    {
                        // For example, a node in the cell at column 2, row 3 is judged by the cell
                        // at column 3, row 3; if the lookup returns null the node is rejected.
                        var cell = cellPath.Parent.Value.GetCellChildAtIndex(cellAnnotation.ColumnIndex + 1, cellAnnotation.RowIndex);

                        if (cell != null)
                            return _innerSelector.Accepts(cell, ambientContext, propertyResolver);
                    }
                }
            }

            return false;
        }
    }
}
