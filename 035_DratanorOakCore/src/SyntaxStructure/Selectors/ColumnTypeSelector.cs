/*
 * Accepts a node when the closest cell annotation on its path has a column of the given dimension
 * type, so content nested in a cell is judged by that cell's column type.
 */
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class ColumnTypeSelector : ISyntaxNodeSelector
{
    private readonly DimensionType _dimensionType;

    public ColumnTypeSelector(
        DimensionType dimensionType) =>
        _dimensionType = dimensionType;

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        var cellNode = path.GetClosestAnnotationOfType<Annotations.CellSyntaxAnnotation>();
        // Nodes with no cell on their path are rejected.
        if (cellNode == null) return false;

        return cellNode.ColumnType == _dimensionType;
    }
}
