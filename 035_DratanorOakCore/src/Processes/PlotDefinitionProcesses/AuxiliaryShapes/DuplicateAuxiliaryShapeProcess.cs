/*
 * Duplicates every auxiliary shape that the cloner matches within a plot definition. The clones
 * are appended after the originals. Existing render indices are not shifted and layers are not
 * normalized, so a clone can share an index with a shape that is already there.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;

public sealed class DuplicateAuxiliaryShapeProcess(IAuxiliaryShapeCloner cloner) : IProcess<IPlotDefinition, IPlotDefinition> {
    private IEnumerable<IAuxiliaryShape> Duplicate(ImmutableArray<IAuxiliaryShape> plotDefAuxShapes) {
        foreach (var source in plotDefAuxShapes.Where(x => cloner.IsMatching(x)))
            yield return cloner.Clone(source, plotDefAuxShapes);
    }

    public IPlotDefinition Resolve(IPlotDefinition input) {
        var original = input.AuxiliaryShapes;
        var duplicated = Duplicate(original).ToImmutableArray();

        // If nothing matched, the same definition instance is returned and no rebuild takes place.
        if (duplicated.IsEmpty)
            return input;

        var result = original.AddRange(duplicated);

        return input.WithAuxiliaryShapes(result);
    }
}
