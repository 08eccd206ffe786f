/*
 * Applies a Gantt process style to a customization target within one Gantt object. Execute wraps a
 * SetGanttProcessStyleProcess in a ChangePageObjectProcess keyed by the command's page object key
 * and runs it on the command context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Style is what to apply, Target is which part it applies to, and PageObjectKey names the Gantt
/// object that holds them.
/// </summary>
public sealed record SetGanttProcessStyleCommand(GanttProcessStyle Style, IStaticCustomizationTarget Target, PageObjectKey PageObjectKey);

[VisualizeProgress]
[TrackMetric("{C10E4F6C-8707-43AE-925F-58426A13BE4B}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttProcessStyleCommand, ICommandContext>))]
public sealed class SetGanttProcessStyleCommandHandler : ICommandHandler<SetGanttProcessStyleCommand, ICommandContext>
{
    public void Execute(SetGanttProcessStyleCommand command, ICommandContext commandContext)
    {
        commandContext.Run(ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, new SetGanttProcessStyleProcess(command.Target, command.Style)));
    }
}
