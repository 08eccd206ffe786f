/*
 * Clears every auxiliary shape from a plot definition by passing an empty array to
 * WithAuxiliaryShapes; the process takes no parameters.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;

public sealed record RemoveAllAuxiliaryShapesProcess() : IProcess<IPlotDefinition, IPlotDefinition>
{
    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        return input.WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape>.Empty);
    }
}
