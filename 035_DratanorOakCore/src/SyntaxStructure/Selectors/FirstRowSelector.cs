/*
 * Accepts a node that lies inside a table cell in row zero, judged by its nearest enclosing cell
 * annotation. A node outside any cell is rejected.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class FirstRowSelector : ISyntaxNodeSelector
{
    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver
    )
    {
        var cellAnnotation = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();

        if (cellAnnotation == null)
            return false;

        return cellAnnotation.RowIndex == 0;
    }
}
