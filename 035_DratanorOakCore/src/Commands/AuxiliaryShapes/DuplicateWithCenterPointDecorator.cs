/*
 * Wraps another cloner so that a cloned counter shape takes a given center point, leaving every
 * other clone and the matching test to the wrapped cloner.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public sealed class DuplicateWithCenterPointDecorator(
    IAuxiliaryShapeCloner innerCloner,
    IAuxiliaryShapeInteractionPoint centerPoint) : IAuxiliaryShapeCloner
{
    public bool IsMatching(IAuxiliaryShape source)
    {
        return innerCloner.IsMatching(source);
    }

    public IAuxiliaryShape Clone(IAuxiliaryShape source, ImmutableArray<IAuxiliaryShape> plotDefAuxShapes)
    {
        var clonedShape = innerCloner.Clone(source, plotDefAuxShapes);

        // Non-counter clones are returned just as the inner cloner built them.
        if (clonedShape is CounterAuxiliaryShape counter)
        {
            return counter with { Center = centerPoint };
        }

        return clonedShape;
    }
}
