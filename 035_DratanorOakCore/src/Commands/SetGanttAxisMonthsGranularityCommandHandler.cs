/*
 * Shows or hides the months level on a Gantt date axis. Execute builds a nested process for the
 * object named by PageObjectKey, reaching its Gantt structure and then its granularity levels. It
 * runs that process through the command context.
 */
using Dratanor.Analytics;
using Dratanor.Library;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Show is the requested visibility of the months level, and PageObjectKey selects the Gantt
    /// object.
    /// </summary>
    public sealed record SetGanttAxisMonthsGranularityCommand(bool Show, PageObjectKey PageObjectKey);

    /// <summary>
    /// The handler is registered as scoped under CommandHandlers, gated on the Edit capability, and
    /// tracked under its own metric id.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("{E3ACAE8C-21BD-4D0A-9E58-2ECC5FDFF854}")]
    [RequiredLicenseCapability(LicenseCapability.Edit)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttAxisMonthsGranularityCommand, ICommandContext>), false, "CommandHandlers")]
    public sealed class SetGanttAxisMonthsGranularityCommandHandler : ICommandHandler<SetGanttAxisMonthsGranularityCommand, ICommandContext>
    {
        public void Execute(SetGanttAxisMonthsGranularityCommand command, ICommandContext ctx)
        {
            // The months setting shares a composite with both the separator-auto and shade-auto
            // processes. Both auto processes are built with no argument, so their own defaults
            // apply, whereas the separator and shade handlers pass false explicitly.
            ctx.Run(
                ChangePageObjectProcess.Create<GanttObject>(
                    command.PageObjectKey,
                    new SetGanttStructureProcess(
                        new SetGanttDateAxisGranularityLevelsProcess(
                            CompositeProcess.Create<DateAxisGranularity>([
                                new SetGanttDateAxisMonthsGranularityProcess(command.Show),
                                new SetGanttAxisGranularitySeparatorAutoProcess(),
                                new SetGanttAxisGranularityShadeAutoProcess()])))));
        }
    }
}
