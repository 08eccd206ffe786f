/*
 * Switches a Gantt object's date axis to an automatic range. The command carries only the page
 * object key. The handler builds a page-object change for GanttObject around a parameterless
 * automatic-axis process and runs it through the command context.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetGanttDateAxisAutomaticCommand(PageObjectKey PageObjectKey);

[VisualizeProgress]
[Analytics.TrackMetric("4fcfe467-bf39-4422-8125-ea2b03101f69")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttDateAxisAutomaticCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttDateAxisAutomaticCommandHandler : ICommandHandler<SetGanttDateAxisAutomaticCommand, ICommandContext>
{
    public void Execute(SetGanttDateAxisAutomaticCommand command, ICommandContext commandContext)
    {
        // No bounds are passed, so any resulting range comes from the process itself.
        var process = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, new SetGanttDateAxisAutomaticProcess());

        commandContext.Run(process);
    }
}
