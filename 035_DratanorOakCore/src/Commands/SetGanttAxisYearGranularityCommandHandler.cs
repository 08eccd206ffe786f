/*
 * Shows or hides the year level of a Gantt date axis for one page object. It builds the same
 * nested process chain as the weeks handler and runs it once through the command context.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Show carries the requested state of the year level, and PageObjectKey picks the page object the
/// change is made on.
/// </summary>
public sealed record SetGanttAxisYearGranularityCommand(bool Show, PageObjectKey PageObjectKey);

[VisualizeProgress]
[Dratanor.Analytics.TrackMetric("{686BB782-7209-424E-BDC8-633BEB161E3D}")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttAxisYearGranularityCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttAxisYearGranularityCommandHandler : ICommandHandler<SetGanttAxisYearGranularityCommand, ICommandContext>
{
    public void Execute(SetGanttAxisYearGranularityCommand command, ICommandContext ctx)
    {
        // The year granularity step is listed before the separator and shade auto processes, which
        // are both created with no arguments, matching the weeks handler.
        ctx.Run(ChangePageObjectProcess.Create(command.PageObjectKey, new SetGanttStructureProcess(new SetGanttDateAxisGranularityLevelsProcess(CompositeProcess.Create<DateAxisGranularity>(
            new SetGanttDateAxisYearGranularityProcess(command.Show),
            new SetGanttAxisGranularitySeparatorAutoProcess(),
            new SetGanttAxisGranularityShadeAutoProcess())))));
    }
}
