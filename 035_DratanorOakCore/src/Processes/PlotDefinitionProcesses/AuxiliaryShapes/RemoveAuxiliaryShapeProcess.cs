/*
 * Removes the auxiliary shape with a given key from a plot definition, returning the input
 * unchanged when no shape has that key. A rectangle is removed together with the shapes whose keys
 * AuxiliaryShapeSelectionModule.GetConnectedKeys reports for it.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.SelectionSystem.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;

public sealed record RemoveAuxiliaryShapeProcess(AuxiliaryShapeKey Key) : IProcess<IPlotDefinition, IPlotDefinition>
{
    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        var shape = input.AuxiliaryShapes.FirstOrDefault(x => x.Key == Key);

        if (shape == null)
        {
            return input;
        }
        
        // Only the first shape with the key is examined; any other shape type is removed alone.
        var keys = shape is RectangleAuxiliaryShape ? AuxiliaryShapeSelectionModule.GetConnectedKeys(shape.Key, input.AuxiliaryShapes).Add(shape.Key).ToImmutableHashSet() : ImmutableHashSet.Create(shape.Key);
        
        return input.AuxiliaryShapes.RemoveAll(x => keys.Contains(x.Key)).Pipe(input.WithAuxiliaryShapes);
    }
}
