using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command to toggle the display of weekend shade on a Gantt page object's date axis.
/// </summary>
/// <param name="ShowShade"></param>
/// <param name="PageObjectKey"></param>
public sealed record SetGanttAxisWeekendShadeCommand(bool ShowShade, PageObjectKey PageObjectKey);

/// <summary>
/// Handler for weekend shade; unlike the granularity commands it runs a single process with no
/// composite.
/// </summary>
[VisualizeProgress]
[Analytics.TrackMetric("18778eb5-5f32-4b9b-9c78-f3cd73d10a30")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped)]
public sealed class SetGanttAxisWeekendShadeCommandHandler : ICommandHandler<SetGanttAxisWeekendShadeCommand, ICommandContext>
{
    /// <inheritdoc/>
    public void Execute(SetGanttAxisWeekendShadeCommand command, ICommandContext ctx)
    {
        // Weekend shading is an axis setting, not a granularity level, so it goes through the
        // date-axis settings process and leaves the automatic separator and shade flags untouched.
        ctx.Run(ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, new SetGanttStructureProcess(new SetGanttDateAxisSettingsProcess(new SetGanttAxisWeekendShadeProcess(command.ShowShade)))));
    }
}
