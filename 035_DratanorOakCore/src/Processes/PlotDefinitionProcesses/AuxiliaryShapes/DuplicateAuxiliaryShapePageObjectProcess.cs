/*
 * Duplicates the matching auxiliary shapes of a chart page object, then rebuilds the chart around
 * the new shape list. Resolve collects the clones first, then shifts existing shapes to make room
 * for them. It appends the clones, normalizes indices per layer, and writes the list back through
 * plot definition, structure and chart. Input that is not a chart, has no plot definition or has
 * no matching shape is returned as the same instance.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;

public sealed class DuplicateAuxiliaryShapePageObjectProcess(IAuxiliaryShapeCloner cloner)
    : IProcess<IPageObject, IPageObject> {
    /// <summary>
    /// Every clone gets the full original list, not the clones made before it in this pass.
    /// </summary>
    private IEnumerable<IAuxiliaryShape> Duplicate(ImmutableArray<IAuxiliaryShape> original) {
        foreach (var shape in original) {
            if (!cloner.IsMatching(shape)) continue;

            yield return cloner.Clone(shape, original);
        }
    }

    private static ImmutableArray<IAuxiliaryShape>
        IncrementHigherIndexesAndAddDuplicated(ImmutableArray<IAuxiliaryShape> shapes, ImmutableArray<IAuxiliaryShape> duplicated) =>
        shapes
            .Select(shape => {
                var increment = 0;
                foreach (var dupShape in duplicated) {
                    if (dupShape.RenderPosition.Layer == shape.RenderPosition.Layer
                        && shape.RenderPosition.Index >= dupShape.RenderPosition.Index)
                        increment += 1;
                }

                var pos = shape.RenderPosition;
                pos.Index = shape.RenderPosition.Index + increment;

                return shape.WithRenderPosition(pos);
            })
            .Concat<IAuxiliaryShape>(duplicated)
            .Pipe(AuxiliaryShapeModule.NormalizeRenderLayerIndices);

    public IPageObject Resolve(IPageObject input) {
        if (input is not ChartObject chart) return input;
        var plotDefinition = chart.Structure.PlotDefinition;

        if (plotDefinition is null)
            return input;

        var original = plotDefinition.AuxiliaryShapes;
        // The lazy sequence is materialized once, so each clone is made exactly once and the
        // emptiness check looks at real results.
        var duplicated = Duplicate(original).ToImmutableArray();

        if (duplicated.IsEmpty)
            return input;

        return original.Pipe(x => IncrementHigherIndexesAndAddDuplicated(x, duplicated))
                       .Pipe(x => plotDefinition.WithAuxiliaryShapes(x))
                       .Pipe(x => chart.Structure.WithPlotDefinition(x))
                       .Pipe(x => chart.WithStructure(x));
    }
}
