/*
 * Handles the line style command. It runs a plot-definition change for the command's key, and that
 * change wraps a series line dash-style process built from the command's dash style and target.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

[VisualizeProgress]
[TrackMetric("21f31813-f32c-430e-8f8f-1638c0e3bb53")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAuxiliaryShapeLineStyleCommand, ICommandContext>))]
public sealed class SetAuxiliaryShapeLineStyleCommandHandler : ICommandHandler<SetAuxiliaryShapeLineStyleCommand, ICommandContext>
{
    public void Execute(SetAuxiliaryShapeLineStyleCommand command, ICommandContext ctx)
    {
        // Like the font size handler, this targets a plot definition, not a page object, so the
        // inner process is wrapped in ChangePlotDefinitionProcess.
        ctx.Run(new ChangePlotDefinitionProcess(
            command.PlotDefinitionKey,
            new SetSeriesLineDashStyleProcess(command.DashStyle, command.Target)));
    }
}
