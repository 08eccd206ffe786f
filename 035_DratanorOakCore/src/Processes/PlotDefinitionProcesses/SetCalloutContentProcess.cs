/*
 * Sets the text content of one rectangle auxiliary shape in a plot definition. Resolve acts only
 * when Target is a SingleAuxiliaryShapeCustomizationTarget; any other target returns the input
 * unchanged.
 */
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Styling.Targets;
using Dratanor.Oak.Core.Chart;
using System.Collections.Immutable;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetCalloutContentProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    public TextContentSetOperation Data { get; }

    public IStaticCustomizationTarget Target { get; }

    public SetCalloutContentProcess(TextContentSetOperation data, IStaticCustomizationTarget target)
    {
        this.Data = data;
        Target = target;
    }

    private ImmutableArray<IAuxiliaryShape> ResolveAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaries, SingleAuxiliaryShapeCustomizationTarget target)
    {
        // Only the first RectangleAuxiliaryShape whose key matches is updated, through a
        // with-expression that copies its other members. Shapes of other kinds with that key are
        // skipped, and when nothing matches the original array comes back.
        for (var i = 0; i < auxiliaries.Length; i++)
        {
            if (auxiliaries[i] is RectangleAuxiliaryShape auxiliary && auxiliary.Key == target.Key)
            {
                var updated = auxiliary with { Content = this.Data.Content };
                return auxiliaries.SetItem(i, updated);
            }
        }

        return auxiliaries;
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        if (Target is not SingleAuxiliaryShapeCustomizationTarget auxShapeTarget)
        {
            return input;
        }

        // The resulting array replaces the definition's auxiliary shapes through
        // WithAuxiliaryShapes.
        return input.AuxiliaryShapes.Pipe(x => ResolveAuxiliaryShapes(x, auxShapeTarget))
            .Pipe(input.WithAuxiliaryShapes);
    }
}
