/*
 * Handles the command that sets a Gantt object's date-axis minimum. It wraps a
 * SetGanttDateAxisMinProcess, built from the command's MinValue, in a page-object change process
 * typed to GanttObject, then runs it through the command context.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("{722589A6-1121-451F-809E-38FFA9C9E3C0}")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttDateAxisMinCommand, ICommandContext>))]
public sealed class SetGanttDateAxisMinCommandHandler : ICommandHandler<SetGanttDateAxisMinCommand, ICommandContext>
{
    public void Execute(SetGanttDateAxisMinCommand command, ICommandContext commandContext)
    {
        var process = ChangePageObjectProcess.Create<DocumentModel.GanttObject>(command.PageObjectKey, new SetGanttDateAxisMinProcess(command.MinValue));
        // The built process is handed to the context to run; the handler returns nothing and keeps
        // no state between calls.
        commandContext.Run(process);
    }
}
