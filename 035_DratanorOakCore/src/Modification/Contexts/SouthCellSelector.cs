/*
 * Judges a node by the cell directly below it, using an inner selector. For a horizontal border it
 * takes the cell at the border's column and row gap index. For anything inside a cell it takes the
 * cell one row below that cell. The neighbour is looked up among the children of the parent of the
 * border or cell. The node is rejected when there is no parent or no such cell.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class SouthCellSelector : ISyntaxNodeSelector
    {
        private readonly ISyntaxNodeSelector _innerSelector;

        #region Constructors

        public SouthCellSelector(ISyntaxNodeSelector innerSelector)
        {
            // A null inner selector is refused here, so both delegation points can call it without
            // a check.
            _innerSelector = innerSelector ?? throw new ArgumentNullException(nameof(innerSelector));
        }

        #endregion Constructors

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (path.Current.Annotation is HorizontalBorderSyntaxAnnotation horizontalBorderAnnotation)
            {
                if (path.Parent.HasValue)
                {
                    // Example: a border at column 2 with row gap index 3 hands the cell at column
                    // 2, row 3 to the inner selector instead of the border itself.
                    var cellPath = path.Parent.Value.GetCellChildAtIndex(horizontalBorderAnnotation.ColumnIndex, horizontalBorderAnnotation.RowGapIndex);
                    if (cellPath == null)
                    {
                        return false;
                    }
                    return _innerSelector.Accepts(cellPath, ambientContext, propertyResolver);
                }
            }
            else
            {
                var maybePath = path.GetClosest<CellSyntaxAnnotation>();
                if (maybePath.HasValue)
                {
                    var annotation = (CellSyntaxAnnotation)maybePath.Value.Current.Annotation;
                    if (maybePath.Value.Parent.HasValue)
                    {
                        // Example: a node in the cell at column 1, row 4 is judged by the cell at
                        // column 1, row 5. If that child is not found, null comes back and the
                        // node is rejected.
                        var cellPath = maybePath.Value.Parent.Value.GetCellChildAtIndex(annotation.ColumnIndex, annotation.RowIndex + 1);

                        if (cellPath == null)
                        {
                            return false;
                        }

                        return _innerSelector.Accepts(cellPath, ambientContext, propertyResolver);
                    }
                }
            }

            return false;
        }

        #endregion ISyntaxNodeSelector
    }
}
