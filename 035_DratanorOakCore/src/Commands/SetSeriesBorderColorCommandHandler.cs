/*
 * Turns a series border color command into a border color process, wraps it in a plot definition
 * change for the command's key, and runs that through the command context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("17f12a21-4ab2-413d-bcf3-565d6b633039")]
[RequiredLicenseCapability(WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetSeriesBorderColorCommand, ICommandContext>))]
public sealed class SetSeriesBorderColorCommandHandler : ICommandHandler<SetSeriesBorderColorCommand, ICommandContext>
{
    /// <summary>
    /// Runs one combined process; the inner process is built without the key.
    /// </summary>
    public void Execute(SetSeriesBorderColorCommand command, ICommandContext ctx) =>
        ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new Processes.PlotDefinitionProcesses.SetSeriesBorderColorProcess(command.Color, command.Target)));
}
