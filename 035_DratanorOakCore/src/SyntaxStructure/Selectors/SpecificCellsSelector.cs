/*
 * Matches any node that lies in one of a fixed set of cells, checking the structure key of the
 * nearest enclosing cell annotation against the set; nodes outside any cell never match.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using Tables;

using System.Collections.Immutable;
using SyntaxStructure.Annotations;

public sealed class SpecificCellsSelector : ISyntaxNodeSelector
{
    readonly ImmutableHashSet<CellStructureKey> _cellKeys;

    public SpecificCellsSelector(System.Collections.Immutable.ImmutableHashSet<CellStructureKey> cellKeys)
        => _cellKeys = cellKeys;

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) => path.GetClosestAnnotationOfType<CellSyntaxAnnotation>() is { } cellAnnotation
            && _cellKeys.Contains(cellAnnotation.StructureKey);
}
