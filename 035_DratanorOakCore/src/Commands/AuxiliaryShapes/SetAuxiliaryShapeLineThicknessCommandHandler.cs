/*
 * Handles the line thickness command. It runs, through the command context, a plot-definition
 * change for the command's key that wraps a static line-thickness process built from the thickness
 * and the target.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

[VisualizeProgress]
[TrackMetric("f4a3790e-c1be-496b-b279-20f1f98bb491")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAuxiliaryShapeLineThicknessCommand, ICommandContext>))]
public sealed class SetAuxiliaryShapeLineThicknessCommandHandler : ICommandHandler<SetAuxiliaryShapeLineThicknessCommand, ICommandContext>
{
    public void Execute(SetAuxiliaryShapeLineThicknessCommand command, ICommandContext ctx)
    {
        // The thickness process is passed into ChangePlotDefinitionProcess, and only that outer
        // process is given to ctx.Run.
        ctx.Run(new ChangePlotDefinitionProcess(
            command.PlotDefinitionKey,
            new SetStaticLineThicknessProcess(command.Thickness, command.Target)));
    }
}
