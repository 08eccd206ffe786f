/*
 * Makes a copy of a counter auxiliary shape with a shifted centre and the same content. The render
 * position and the insertion number are not taken from the source. AuxiliaryShapeModule derives
 * both from the plot definition's full shape list, which is why Clone needs that list.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;

public sealed class CounterAuxiliaryShapeCloner(AuxiliaryShapeKey newKey) : IAuxiliaryShapeCloner {
    public IAuxiliaryShape Clone(IAuxiliaryShape source, ImmutableArray<IAuxiliaryShape> plotDefAuxShapes) {
        var shape = (CounterAuxiliaryShape)source;
        var duplicatedPosition = AuxiliaryShapePositionCloner.DuplicatePosition(shape.Center);
        var duplicatedContent = shape.Content;
        // Only the source's layer is reused; the index comes from the module based on every shape
        // already present.
        var renderPosition = AuxiliaryShapeModule.GetNextRenderPosition(source.RenderPosition.Layer, plotDefAuxShapes);
        var insertionNumber = AuxiliaryShapeModule.GetNextCounterInsertionNumber(plotDefAuxShapes);

        return new CounterAuxiliaryShape(newKey, duplicatedPosition, duplicatedContent, renderPosition, insertionNumber);
    }

    public bool IsMatching(IAuxiliaryShape source) => source is CounterAuxiliaryShape;
}
