/*
 * Runs a wrapped selector on the cell immediately to the east instead of the current node. For a
 * vertical border, the cell at the border's column-gap index in its row is looked up through the
 * border's parent; otherwise the closest cell is found and the cell one column to its right is
 * looked up through that cell's parent.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class EastCellSelector : ISyntaxNodeSelector
{
    public EastCellSelector(ISyntaxNodeSelector innerSelector) =>
        _innerSelector = innerSelector ??
            throw new ArgumentNullException(nameof(innerSelector));

    private readonly ISyntaxNodeSelector _innerSelector;

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is VerticalBorderSyntaxAnnotation v)
        {
            if (path.Parent != null)
            {
                // The gap index is used as the east cell's column; a border with gap index 2 in
                // row 1 tests the cell at column 2, row 1.
                var eastCellPath = path.Parent.GetCellChildAtIndex(v.ColumnGapIndex, v.RowIndex);
                if (eastCellPath != null)
                {
                    return _innerSelector.Accepts(eastCellPath, ambientContext, propertyResolver);
                }
            }
        }
        else if (path.GetClosest<CellSyntaxAnnotation>() is { } h)
        {
            var ant = (CellSyntaxAnnotation)h.Current.Annotation;
            if (h.Parent != null)
            {
                // A cell at column 3, row 0 tests the cell at column 4, row 0.
                var eastCellPath = h.Parent.GetCellChildAtIndex(ant.ColumnIndex + 1, ant.RowIndex);
                if (eastCellPath != null)
                {
                    return _innerSelector.Accepts(eastCellPath, ambientContext, propertyResolver);
                }
            }
        }
        // A missing parent, no cell at the looked-up index, or no cell on the path all give false
        // without calling the inner selector.
        return false;
    }
}
