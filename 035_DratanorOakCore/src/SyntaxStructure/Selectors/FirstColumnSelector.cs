/*
 * Accepts a node when the closest cell annotation on its path is in column index zero, so content
 * inside first-column cells matches as well.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class FirstColumnSelector : ISyntaxNodeSelector
{
    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        var cellNode = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
        // Nodes with no cell on their path are rejected.
        if (cellNode == null) return false;

        return cellNode.ColumnIndex == 0;
    }
}
