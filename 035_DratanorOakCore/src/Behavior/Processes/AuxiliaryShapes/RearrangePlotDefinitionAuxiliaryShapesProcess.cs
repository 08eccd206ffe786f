using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.Processes.AuxiliaryShapes;

/// <summary>
/// Moves the auxiliary shapes at the given indices of the plot definition's order (drawn in that
/// order, the last in front) to just after the shape at afterIndex, keeping their order among
/// themselves; an afterIndex before the first shape puts them at the back. Indices out of range are
/// skipped; an afterIndex among the moved shapes leaves them after the nearest unmoved shape before it.
/// </summary>
public sealed class RearrangePlotDefinitionAuxiliaryShapesProcess(int afterIndex, ImmutableArray<int> indices) : IProcess<IPlotDefinition, IPlotDefinition>
{
    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        var shapes = input.AuxiliaryShapes;
        var moved = indices.Where(x => x >= 0 && x < shapes.Length).Distinct().Order().ToImmutableArray();

        // The moved shapes go in after the kept shapes that stood at or before afterIndex.
        var keptBefore = Enumerable.Range(0, shapes.Length).Count(i => i <= afterIndex && !moved.Contains(i));
        var kept = shapes.Where((_, i) => !moved.Contains(i)).ToList();
        kept.InsertRange(keptBefore, moved.Select(i => shapes[i]));

        return input.WithAuxiliaryShapes(kept.ToImmutableArray());
    }
}
