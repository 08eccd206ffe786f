/*
 * Accepts a node when the closest cell annotation on its path has exactly the cell structure key
 * given at construction.
 */
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class DescendantOfCellSelector : ISyntaxNodeSelector
{
    private CellStructureKey _cellKey;

    public DescendantOfCellSelector(
        CellStructureKey CellKey) => _cellKey = CellKey;

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        var cell = path.GetClosestAnnotationOfType<Annotations.CellSyntaxAnnotation>();
        // Nodes with no cell on their path are rejected.
        if (cell == null) return false;
        return _cellKey == cell.StructureKey;
    }
}
