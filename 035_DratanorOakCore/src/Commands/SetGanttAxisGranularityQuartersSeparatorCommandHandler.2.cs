/*
 * Turns a quarters-separator command into one nested process that runs against the Gantt page
 * object named by the command's key. The outer process selects that object, the next reaches its
 * Gantt structure, and the next reaches the date-axis granularity levels, where a two-step
 * composite runs.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Handles toggling the display of quarters separator on a Gantt page object's date axis.
/// </summary>
[VisualizeProgress]
[Analytics.TrackMetric("{860383A9-F55C-4288-B6BC-EF3CC955BE17}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped)]
public sealed class SetGanttAxisGranularityQuartersSeparatorCommandHandler : ICommandHandler<SetGanttAxisGranularityQuartersSeparatorCommand, ICommandContext>
{
    /// <inheritdoc/>
    public void Execute(SetGanttAxisGranularityQuartersSeparatorCommand command, ICommandContext ctx)
    {
        // The composite puts the quarters separator step before the separator auto step, which is
        // given false, so both are passed to the context in a single Run call.
        ctx.Run(ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, new SetGanttStructureProcess(new SetGanttDateAxisGranularityLevelsProcess(CompositeProcess.Create([
            new SetGanttAxisGranularityQuartersSeparatorProcess(command.ShowSeparator),
            new SetGanttAxisGranularitySeparatorAutoProcess(false)])))));
    }
}
