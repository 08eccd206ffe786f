/*
 * Accepts a node in a table cell whose column index is the table's last, using the nearest cell
 * and table annotations. With five columns only index 4 matches, and a node missing either
 * annotation is rejected.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class LastColumnSelector : ISyntaxNodeSelector
{
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var annotation = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
        var table = path.GetClosestAnnotationOfType<ITableStructuredObjectAnnotation>();

        if (annotation == null || table == null)
            return false;

        var columns = table.Columns.Length - 1;

        return annotation.ColumnIndex == columns;
    }
}
