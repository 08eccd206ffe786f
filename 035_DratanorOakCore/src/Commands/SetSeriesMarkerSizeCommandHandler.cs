/*
 * Runs a marker size change as a marker size process inside a plot definition change process for
 * the command's key.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("afaef8ff-5692-4cbb-9a26-b5ad3bf1cb5b")]
[RequiredLicenseCapability(WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetSeriesMarkerSizeCommand, ICommandContext>))]
public sealed class SetSeriesMarkerSizeCommandHandler : ICommandHandler<SetSeriesMarkerSizeCommand, ICommandContext>
{
    /// <summary>
    /// Size passes through untouched, and Run is called once, so the change is submitted as one
    /// process.
    /// </summary>
    public void Execute(SetSeriesMarkerSizeCommand command, ICommandContext ctx) =>
        ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetSeriesMarkerSizeProcess(command.Size, command.Target)));
}
