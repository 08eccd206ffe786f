/*
 * Resets the series of a chart legend object: the handler creates a ResetLegendSeriesProcess and
 * wraps it in a ChangePageObjectProcess typed to ChartLegendObject for the command's
 * PageObjectKey, then runs the result through the context.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Foundation;
using Dratanor.WebApi.Models;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

public sealed class ResetLegendSeriesCommand(
    PageObjectKey pageObjectKey)
{
    public PageObjectKey PageObjectKey { get; } = pageObjectKey;
}

[VisualizeProgress]
[TrackMetric("230cf6da-6e2a-496a-9f5b-473d9432a8b3")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped)]
public sealed class ResetLegendSeriesCommandHandler :
    ICommandHandler<ResetLegendSeriesCommand, ICommandContext>
{
    /// <summary>
    /// Pipe feeds the new process to the lambda as x, which gives the same nesting as constructing
    /// the wrapper around it directly.
    /// </summary>
    public void Execute(
        ResetLegendSeriesCommand command,
        ICommandContext ctx) =>

        ctx.Run
        (
            new ResetLegendSeriesProcess()
            .Pipe
            (
                x => new ChangePageObjectProcess<ChartLegendObject>
                 (
                     command.PageObjectKey,
                     x
                 )
            )
        );
}
