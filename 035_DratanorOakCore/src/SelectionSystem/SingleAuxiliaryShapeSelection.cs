/*
 * Selections that carry their keys directly: one key, or a list of keys of one type. Neither reads
 * the plot definition, so the keys are returned whether or not the plot still holds those shapes.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>One auxiliary shape.</summary>
public sealed record SingleAuxiliaryShapeSelection(AuxiliaryShapeType ShapeType, AuxiliaryShapeKey Key)
    : IAuxiliaryShapeSelection
{
    public IEnumerable<AuxiliaryShapeKey> ResolveKeys(IPlotDefinition result) => [Key];
}

/// <summary>Several auxiliary shapes of one type, but not all of them.</summary>
public sealed record MultiAuxiliaryShapeSelection(AuxiliaryShapeType ShapeType, ImmutableArray<AuxiliaryShapeKey> Keys)
    : IAuxiliaryShapeSelection
{
    /// <summary>
    /// Takes the keys of the given single selections in order and keeps duplicates. The type of
    /// each single selection is not compared with the type passed in.
    /// </summary>
    public static MultiAuxiliaryShapeSelection Create(AuxiliaryShapeType type, ImmutableArray<SingleAuxiliaryShapeSelection> selections) =>
        new(type, selections.Select(x => x.Key).ToImmutableArray());

    public IEnumerable<AuxiliaryShapeKey> ResolveKeys(IPlotDefinition result) => Keys;
}
