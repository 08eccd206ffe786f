/*
 * Holds a weeks-shade flag and page-object key in a record, and its handler runs one nested
 * process on the keyed Gantt object down to the date-axis granularity levels. Unlike the separator
 * handlers, its second composite step is the shade auto process, which is again given false.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command to toggle the display of weeks shade on a Gantt page object's date axis.
/// </summary>
/// <param name="ShowShade"></param>
/// <param name="PageObjectKey"></param>
public sealed record SetGanttAxisGranularityWeeksShadeCommand(bool ShowShade, PageObjectKey PageObjectKey);

[VisualizeProgress]
[Analytics.TrackMetric("{A27D637C-EF33-4D89-B322-51EC35BC6CB2}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped)]
public sealed class SetGanttAxisGranularityWeeksShadeCommandHandler : ICommandHandler<SetGanttAxisGranularityWeeksShadeCommand, ICommandContext>
{
    /// <inheritdoc/>
    public void Execute(SetGanttAxisGranularityWeeksShadeCommand command, ICommandContext ctx)
    {
        // ShowShade is the only command value besides the key, and the weeks shade step is listed
        // ahead of the shade auto step.
        ctx.Run(ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, new SetGanttStructureProcess(new SetGanttDateAxisGranularityLevelsProcess(CompositeProcess.Create([
            new SetGanttAxisGranularityWeeksShadeProcess(command.ShowShade),
            new SetGanttAxisGranularityShadeAutoProcess(false)])))));
    }
}
