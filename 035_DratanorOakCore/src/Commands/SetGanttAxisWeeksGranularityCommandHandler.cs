/*
 * Shows or hides the weeks level of a Gantt date axis for one page object by running a single
 * nested process through the command context.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[Dratanor.Analytics.TrackMetric("{29F406F9-F659-4660-BE83-3DC34201BC53}")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttAxisWeeksGranularityCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttAxisWeeksGranularityCommandHandler : ICommandHandler<SetGanttAxisWeeksGranularityCommand, ICommandContext>
{
    public void Execute(SetGanttAxisWeeksGranularityCommand command, ICommandContext ctx)
    {
        // Both the separator and shade auto processes are built without arguments here, so the
        // composite carries two auto steps after the weeks step. The separator and shade handlers
        // instead add one auto step given false.
        ctx.Run(ChangePageObjectProcess.Create(command.PageObjectKey, new SetGanttStructureProcess(new SetGanttDateAxisGranularityLevelsProcess(CompositeProcess.Create<DateAxisGranularity>(
            new SetGanttDateAxisWeeksGranularityProcess(command.Show),
            new SetGanttAxisGranularitySeparatorAutoProcess(),
            new SetGanttAxisGranularityShadeAutoProcess())))));
    }
}
