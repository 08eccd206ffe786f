using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command to toggle the display of weeks gradation on a Gantt page object's date axis.
/// </summary>
/// <param name="Show"></param>
/// <param name="PageObjectKey"></param>
public sealed record SetGanttAxisWeeksGranularityCommand(bool Show, PageObjectKey PageObjectKey);

/// <summary>
/// Handler for weeks gradation.
/// </summary>
[VisualizeProgress]
[Dratanor.Analytics.TrackMetric("{29F406F9-F659-4660-BE83-3DC34201BC53}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped)]
public sealed class SetGanttAxisWeeksGranularityCommandHandler : ICommandHandler<SetGanttAxisWeeksGranularityCommand, ICommandContext>
{
    /// <inheritdoc/>
    public void Execute(SetGanttAxisWeeksGranularityCommand command, ICommandContext ctx)
    {
        // Toggling the weeks level restores automatic separator and shade, so they follow the new
        // level set, as they do for quarters.
        ctx.Run(ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, new SetGanttStructureProcess(new SetGanttDateAxisGranularityLevelsProcess(CompositeProcess.Create([
            new SetGanttDateAxisWeeksGranularityProcess(command.Show),
            new SetGanttAxisGranularitySeparatorAutoProcess(),
            new SetGanttAxisGranularityShadeAutoProcess()])))));
    }
}
