/*
 * Runs a series color change as a static fill color process nested in a plot definition change
 * process for the command's key.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("C0B6D1FF-2201-4348-86A7-EE9878B50A36")]
[RequiredLicenseCapability(WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetSeriesColorCommand, ICommandContext>))]
public sealed class SetSeriesColorCommandHandler : ICommandHandler<SetSeriesColorCommand, ICommandContext>
{
    /// <summary>
    /// The marker color handler builds this same fill process; only the command type differs.
    /// </summary>
    public void Execute(SetSeriesColorCommand command, ICommandContext ctx) =>
        ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetStaticFillColorProcess(command.Color, command.Target)));
}
