/*
 * Runs a dash style process inside a plot definition change process for the record's key.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("6ac01d3f-e291-43df-a921-4e6eae0b0a51")]
[RequiredLicenseCapability(WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetSeriesLineDashStyleCommand, ICommandContext>))]
public sealed class SetSeriesLineDashStyleCommandHandler : ICommandHandler<SetSeriesLineDashStyleCommand, ICommandContext>
{
    /// <summary>
    /// A null dash style or target is not rejected by the record, so it reaches the process as is.
    /// </summary>
    public void Execute(SetSeriesLineDashStyleCommand command, ICommandContext ctx) =>
        ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new Processes.PlotDefinitionProcesses.SetSeriesLineDashStyleProcess(command.DashStyle, command.Target)));
}
