/*
 * Pairs a record holding the weeks-separator flag and target page-object key with a handler that
 * runs it through the context. The handler builds the same nesting as the quarters separator
 * handler (page object, Gantt structure, granularity levels) and differs only in the first
 * composite step.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command to toggle the display of weeks separator on a Gantt page object's date axis.
/// </summary>
/// <param name="ShowSeparator"></param>
/// <param name="PageObjectKey"></param>
public sealed record SetGanttAxisGranularityWeeksSeparatorCommand(bool ShowSeparator, PageObjectKey PageObjectKey);

/// <summary>
/// Only the metric identifier and the first composite step set this handler apart from its quarters
/// counterpart.
/// </summary>
[VisualizeProgress]
[Analytics.TrackMetric("{FD7AB3A1-0A66-42D2-86ED-FE1CD0F005D6}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped)]
public sealed class SetGanttAxisGranularityWeeksSeparatorCommandHandler : ICommandHandler<SetGanttAxisGranularityWeeksSeparatorCommand, ICommandContext>
{
    /// <inheritdoc/>
    public void Execute(SetGanttAxisGranularityWeeksSeparatorCommand command, ICommandContext ctx)
    {
        // ShowSeparator passes unchanged into the weeks step, and the separator auto step always
        // receives false here.
        ctx.Run(ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, new SetGanttStructureProcess(new SetGanttDateAxisGranularityLevelsProcess(CompositeProcess.Create([
            new SetGanttAxisGranularityWeeksSeparatorProcess(command.ShowSeparator),
            new SetGanttAxisGranularitySeparatorAutoProcess(false)])))));
    }
}
