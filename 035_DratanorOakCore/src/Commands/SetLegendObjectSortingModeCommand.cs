/*
 * Carries a legend sorting mode and a page object key to a handler that runs one process setting
 * that mode on the keyed legend object.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// The constructor takes the sorting mode first and the key second, the reverse of the property
/// order, so callers passing arguments by position must follow this order.
/// </summary>
public sealed class SetLegendObjectSortingModeCommand(LegendSortingMode sortingMode, PageObjectKey pageObjectKey)
{
    public PageObjectKey PageObjectKey { get; } = pageObjectKey;
    public LegendSortingMode SortingMode { get; } = sortingMode;
}

[RequiredLicenseCapability(LicenseCapability.Edit)]
[VisualizeProgress]
[TrackMetric("1e7c3d18-85c3-46cb-9031-152d30970065")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetLegendObjectSortingModeCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetLegendObjectSortingModeCommandHandler : ICommandHandler<SetLegendObjectSortingModeCommand, ICommandContext>
{
    public void Execute(SetLegendObjectSortingModeCommand command, ICommandContext ctx)
    {
        // The sorting change is nested in a page object change for the keyed legend object.
        ctx.Run(new ChangePageObjectProcess<ChartLegendObject>(command.PageObjectKey, new SetLegendObjectSortingModeProcess(command.SortingMode)));
    }
}
