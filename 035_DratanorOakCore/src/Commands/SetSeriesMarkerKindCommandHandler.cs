/*
 * Runs a marker kind change as a marker kind process nested in a plot definition change process
 * keyed by the command.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("89933a20-da91-47d7-bdbe-95509feed1f2")]
[RequiredLicenseCapability(WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetSeriesMarkerKindCommand, ICommandContext>))]
public sealed class SetSeriesMarkerKindCommandHandler : ICommandHandler<SetSeriesMarkerKindCommand, ICommandContext>
{
    /// <summary>
    /// Built fresh on each call; the handler itself keeps no state between commands.
    /// </summary>
    public void Execute(SetSeriesMarkerKindCommand command, ICommandContext ctx) =>
        ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new Processes.PlotDefinitionProcesses.SetSeriesMarkerKindProcess(command.MarkerKind, command.Target)));
}
