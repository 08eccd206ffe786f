/*
 * Turns the quarter-level separator of a Gantt date axis on or off. The command's key and flag
 * feed a single nested process: page object, then Gantt structure, then date axis granularity
 * levels. Execute runs that process through the context.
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
    /// ShowSeparator is the on/off value for quarter separators, and PageObjectKey picks the target
    /// Gantt object.
    /// </summary>
    public sealed record SetGanttAxisGranularityQuartersSeparatorCommand(bool ShowSeparator, PageObjectKey PageObjectKey);

    /// <summary>
    /// The handler is scoped and grouped under CommandHandlers, and callers need the Edit license
    /// capability.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("{860383A9-F55C-4288-B6BC-EF3CC955BE17}")]
    [RequiredLicenseCapability(LicenseCapability.Edit)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttAxisGranularityQuartersSeparatorCommand, ICommandContext>), false, "CommandHandlers")]
    public sealed class SetGanttAxisGranularityQuartersSeparatorCommandHandler : ICommandHandler<SetGanttAxisGranularityQuartersSeparatorCommand, ICommandContext>
    {
        public void Execute(SetGanttAxisGranularityQuartersSeparatorCommand command, ICommandContext ctx)
        {
            // This matches the month separator handler except for the inner process. The explicit
            // quarter value and a false for separator-auto share one composite, so a manual choice
            // replaces automatic separators.
            ctx.Run(
                ChangePageObjectProcess.Create<GanttObject>(
                    command.PageObjectKey,
                    new SetGanttStructureProcess(
                        new SetGanttDateAxisGranularityLevelsProcess(
                            CompositeProcess.Create<DateAxisGranularity>([
                                new SetGanttAxisGranularityQuartersSeparatorProcess(command.ShowSeparator),
                                new SetGanttAxisGranularitySeparatorAutoProcess(false)])))));
        }
    }
}
