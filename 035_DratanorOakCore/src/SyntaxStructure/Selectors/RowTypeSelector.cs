/*
 * Matches any node inside a cell whose row type equals the dimension type given at construction,
 * using the nearest cell annotation found by walking up the path.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using SyntaxStructure.Modules;
using Tables;

public sealed class RowTypeSelector : ISyntaxNodeSelector
{
    readonly DimensionType _dimensionType;

    public RowTypeSelector(DimensionType dimensionType) => _dimensionType = dimensionType;

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) =>
            path.GetClosestAnnotationOfType<Annotations.CellSyntaxAnnotation>() is { RowType: var rowType } && rowType == _dimensionType;
}
