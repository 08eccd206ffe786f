/*
 * Converts a removal target into a process over a plot definition and runs it inside a change of
 * the keyed plot definition. Running it requires the Restructure license capability. Composite
 * targets are mapped recursively and their parts are combined into one process.
 */
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Styling.Targets;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

[Behavior.VisualizeProgress]
[Analytics.TrackMetric("057c73c3-64bc-4db4-8275-ca6c26ff1d3e")]
[Behavior.RequiredLicenseCapability(LicenseCapability.Restructure)]
[AutoRegister(LifestyleType.Scoped, typeof(Behavior.ICommandHandlerBase<RemoveAuxiliaryShapeCommand, Behavior.ICommandContext>), false, "CommandHandlers", null)]
public sealed class RemoveAuxiliaryShapeCommandHandler : Behavior.ICommandHandler<RemoveAuxiliaryShapeCommand, Behavior.ICommandContext>
{
    /// <summary>
    /// Example: a composite of two single-shape targets and one unmatched target maps to two
    /// removal processes and a null. The null is dropped, and the remaining two are combined with
    /// CompositeProcess.Create. Nested composites recurse the same way.
    /// </summary>
    private static IProcess<IPlotDefinition, IPlotDefinition>? TargetToProcess(IStaticCustomizationTarget target) =>
        target switch
        {
            SingleAuxiliaryShapeCustomizationTarget shapeTarget =>
                new RemoveAuxiliaryShapeProcess(shapeTarget.Key),

            CompositeCustomizationTarget composite =>
                composite.Targets
                    .Select(x => TargetToProcess(x))
                    .ExceptNulls()
                    .Pipe(CompositeProcess.Create),

            AllAuxiliaryShapesOfTypeCustomizationTarget allInTypeTarget =>
                new RemoveAuxiliaryShapesOfTypeProcess(allInTypeTarget.Type),

            AllAuxiliaryShapesCustomizationTarget =>
                new RemoveAllAuxiliaryShapesProcess(),

            _ => null
        };

    public void Execute(RemoveAuxiliaryShapeCommand command, Behavior.ICommandContext ctx)
    {
        var process = TargetToProcess(command.Target);
        // A null process means no case matched the target, so nothing runs and the plot definition
        // stays unchanged.
        if (process is not null)
            ctx.Run(new Processes.ProjectProcesses.ChangePlotDefinitionProcess(command.PlotDefinitionKey, process));
    }
}
