/*
 * Matches a node inside a table cell when that cell's row index equals the last index of the Rows
 * array of the closest table-structured object.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector that selects cells of last row.
/// </summary>
public sealed class LastRowSelector : ISyntaxNodeSelector
{
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var cellAnnotation = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();

        var tableStructuredObjectAnnotation = path.GetClosestAnnotationOfType<ITableStructuredObjectAnnotation>();

        // Both annotations are required, so a node outside a cell or outside a table never
        // matches.
        if (cellAnnotation == null || tableStructuredObjectAnnotation == null)
            return false;

        // With four rows the last index is 3. An empty Rows array gives -1.
        var lastRowIndex = tableStructuredObjectAnnotation.Rows.Length - 1;

        return cellAnnotation.RowIndex == lastRowIndex;
    }
}
