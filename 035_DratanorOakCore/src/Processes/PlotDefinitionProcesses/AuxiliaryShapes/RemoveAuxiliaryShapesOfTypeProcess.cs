/*
 * Removes every auxiliary shape of one AuxiliaryShapeType from a plot definition. The matching
 * shapes are gathered first, and if there are none the input is returned unchanged. Each matching
 * rectangle also brings in the keys that GetConnectedKeys finds for it.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.SelectionSystem.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;

public sealed record RemoveAuxiliaryShapesOfTypeProcess(AuxiliaryShapeType Type) : IProcess<IPlotDefinition, IPlotDefinition>
{
    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        var shapesToRemove = input.AuxiliaryShapes.Where(x => x.ShapeType == Type).ToImmutableArray();

        if (shapesToRemove.IsEmpty)
        {
            return input;
        }
        
        // Include rectangle atoms for any hit rectangle so we don't orphan the group metadata
        var keys = shapesToRemove.SelectMany(item => item is RectangleAuxiliaryShape ?
                AuxiliaryShapeSelectionModule.GetConnectedKeys(item.Key, input.AuxiliaryShapes).Add(item.Key)
                : ImmutableArray.Create(item.Key)
        ).ToImmutableHashSet();
        
        // The hash set merges keys from overlapping rectangle groups, and RemoveAll drops every
        // shape whose key is in it.
        return input.AuxiliaryShapes.RemoveAll(x => keys.Contains(x.Key)).Pipe(input.WithAuxiliaryShapes);
    }
}
