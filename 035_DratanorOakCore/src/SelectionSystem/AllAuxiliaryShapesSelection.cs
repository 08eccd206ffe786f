/*
 * Selections that resolve to auxiliary shape keys against a plot definition: all shapes, all
 * shapes of one type, or the union of several selections.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>Every auxiliary shape of the plot.</summary>
public sealed record AllAuxiliaryShapesSelection : IAuxiliaryShapeSelection
{
    /// <summary>
    /// A null plot definition resolves to no keys instead of throwing.
    /// </summary>
    public IEnumerable<AuxiliaryShapeKey> ResolveKeys(IPlotDefinition result) =>
        result?.AuxiliaryShapes.Select(x => x.Key) ?? [];
}

/// <summary>Every auxiliary shape of one type.</summary>
public sealed record AllAuxiliaryShapesOfTypeSelection(AuxiliaryShapeType Type) : IAuxiliaryShapeSelection
{
    /// <summary>
    /// Keeps only the shapes whose ShapeType equals Type, in the plot's order; a null plot
    /// definition gives no keys.
    /// </summary>
    public IEnumerable<AuxiliaryShapeKey> ResolveKeys(IPlotDefinition result) =>
        result?.AuxiliaryShapes.Where(x => x.ShapeType == Type).Select(x => x.Key) ?? [];
}

/// <summary>Shape selections of several types together.</summary>
public sealed record CompositeAuxiliaryShapeSelection(ImmutableArray<IAuxiliaryShapeSelection> Selections)
    : IAuxiliaryShapeSelection
{
    /// <summary>
    /// Each sub-selection resolves against the same definition, and the results are joined in order
    /// with duplicates dropped. For example, all shapes combined with all shapes of one type yields
    /// each key once.
    /// </summary>
    public IEnumerable<AuxiliaryShapeKey> ResolveKeys(IPlotDefinition result) =>
        Selections.SelectMany(x => x.ResolveKeys(result)).Distinct();
}
