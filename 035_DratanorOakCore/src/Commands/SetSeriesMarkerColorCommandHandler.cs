/*
 * Runs a marker color change through the context as a static fill color process wrapped in a plot
 * definition change process.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("842b1845-1f25-4e35-ac94-92a88065ef18")]
[RequiredLicenseCapability(WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetSeriesMarkerColorCommand, ICommandContext>))]
public sealed class SetSeriesMarkerColorCommandHandler : ICommandHandler<SetSeriesMarkerColorCommand, ICommandContext>
{
    /// <summary>
    /// Builds the same fill process as the series color handler, fed from this command's color and
    /// target.
    /// </summary>
    public void Execute(SetSeriesMarkerColorCommand command, ICommandContext ctx) =>
        ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetStaticFillColorProcess(command.Color, command.Target)));
}
