using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command setting only the end of the date axis, leaving the start as it is.
/// </summary>
public sealed record SetGanttDateAxisMaxCommand(PageObjectKey PageObjectKey, DateTime MaxValue);

[VisualizeProgress]
[Analytics.TrackMetric("{810AF4DA-6FDE-4620-88AE-715A977FE6A0}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttDateAxisMaxCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttDateAxisMaxCommandHandler : ICommandHandler<SetGanttDateAxisMaxCommand, ICommandContext>
{
    public void Execute(SetGanttDateAxisMaxCommand command, ICommandContext commandContext)
    {
        // Only the maximum process runs, so the current minimum is kept unchanged.
        var process = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, new SetGanttDateAxisMaxProcess(command.MaxValue));

        commandContext.Run(process);
    }
}
