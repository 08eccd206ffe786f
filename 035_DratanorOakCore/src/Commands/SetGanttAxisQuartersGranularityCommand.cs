/*
 * Holds a quarters show flag and page-object key, and its handler runs a three-step composite
 * inside the keyed Gantt object's date-axis granularity levels process.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command to toggle the display of quarters gradation on a Gantt page object's date axis.
/// </summary>
/// <param name="Show"></param>
/// <param name="PageObjectKey"></param>
public sealed record SetGanttAxisQuartersGranularityCommand(bool Show, PageObjectKey PageObjectKey);

[VisualizeProgress]
[Analytics.TrackMetric("{4D8F3454-D36B-48E7-A446-1BAB95B15E23}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped)]
public sealed class SetGanttAxisQuartersGranularityCommandHandler : ICommandHandler<SetGanttAxisQuartersGranularityCommand, ICommandContext>
{
    /// <inheritdoc/>
    public void Execute(SetGanttAxisQuartersGranularityCommand command, ICommandContext ctx)
    {
        // After the quarters level step, both the separator auto and shade auto processes are
        // built with no argument instead of the false that the separator and shade handlers pass.
        // A change to which levels show is therefore followed by both auto steps in the same run.
        ctx.Run(ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, new SetGanttStructureProcess(new SetGanttDateAxisGranularityLevelsProcess(CompositeProcess.Create([
            new SetGanttDateAxisQuartersGranularityProcess(command.Show),
            new SetGanttAxisGranularitySeparatorAutoProcess(),
            new SetGanttAxisGranularityShadeAutoProcess()])))));
    }
}
