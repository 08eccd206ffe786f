/*
 * Accepts an empty cell when every other cell in the same column, or the same row depending on the
 * direction given at construction, is empty as well. Accepts first rejects non-cell nodes and
 * cells with data, then hands off to AcceptsColumn or AcceptsRow, which filter the cell's siblings
 * by index and resolve each sibling's data value.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class EmptyDimensionSelector : ISyntaxNodeSelector
{
    public EmptyDimensionSelector(DimensionDirection direction)
    {
        Direction = direction;
    }
    public DimensionDirection Direction { get; }

    public bool AcceptsColumn(
        CellSyntaxAnnotation cell,
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        var columnIndex = cell.ColumnIndex;

        // get all the text in this column excluding itself
        var any = path.GetSiblings<CellSyntaxAnnotation>().
            Where(x => x.Annotation.ColumnIndex == columnIndex).
            Select(x => propertyResolver.GetDataValue(x)).
            All(x => x.IsEmpty);

        // All is true for an empty sequence, so an empty cell with no siblings in its column is
        // accepted.
        return any;
    }

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        var currentCell = path.Current.Annotation as CellSyntaxAnnotation;
        // Only a node whose own annotation is a cell qualifies; nodes nested inside a cell are
        // rejected.
        if (currentCell == null) return false;

        // only apply to empty cells
        if (!propertyResolver.GetDataValue(path).IsEmpty) return false;

        // Any direction other than Column is handled as a row.
        if (Direction == DimensionDirection.Column)
        {
            return AcceptsColumn(currentCell, path, ambientContext, propertyResolver);
        }

        return AcceptsRow(currentCell, path, ambientContext, propertyResolver);
    }

    public bool AcceptsRow(
        CellSyntaxAnnotation cell,
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        // Mirrors the column check on row index; with cells in row 0 at columns 0 to 2, an empty
        // cell at column 1 is accepted only if columns 0 and 2 are empty too.
        var rowIndex = cell.RowIndex;

        // get all the text in this row excluding itself
        var any = path.GetSiblings<CellSyntaxAnnotation>().
            Where(x => x.Annotation.RowIndex == rowIndex).
            Select(x => propertyResolver.GetDataValue(x)).
            All(x => x.IsEmpty);

       return any;
    }
}
