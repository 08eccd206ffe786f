/*
 * Turns the month-level separator of a Gantt date axis on or off. Execute builds one nested
 * process chain and passes it to the command context to run. The chain targets the page object by
 * key, narrows to its Gantt structure, then to the date axis granularity levels.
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
    /// ShowSeparator carries the requested on/off value, and PageObjectKey picks the Gantt object
    /// whose axis changes.
    /// </summary>
    public sealed record SetGanttAxisGranularityMonthsSeparatorCommand(bool ShowSeparator, PageObjectKey PageObjectKey);

    /// <summary>
    /// The handler is registered as scoped under the CommandHandlers group and needs the Edit
    /// license capability.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("{A1601982-1AAC-4F1B-9027-58812F08D59E}")]
    [RequiredLicenseCapability(LicenseCapability.Edit)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttAxisGranularityMonthsSeparatorCommand, ICommandContext>), false, "CommandHandlers")]
    public sealed class SetGanttAxisGranularityMonthsSeparatorCommandHandler : ICommandHandler<SetGanttAxisGranularityMonthsSeparatorCommand, ICommandContext>
    {
        public void Execute(SetGanttAxisGranularityMonthsSeparatorCommand command, ICommandContext ctx)
        {
            // The explicit separator value and a false for the separator-auto process go into one
            // composite over DateAxisGranularity. Choosing a value by hand therefore also clears
            // the auto flag in the same run.
            ctx.Run(
                ChangePageObjectProcess.Create<GanttObject>(
                    command.PageObjectKey,
                    new SetGanttStructureProcess(
                        new SetGanttDateAxisGranularityLevelsProcess(
                            CompositeProcess.Create<DateAxisGranularity>([
                                new SetGanttAxisGranularityMonthsSeparatorProcess(command.ShowSeparator),
                                new SetGanttAxisGranularitySeparatorAutoProcess(false)])))));
        }
    }
}
