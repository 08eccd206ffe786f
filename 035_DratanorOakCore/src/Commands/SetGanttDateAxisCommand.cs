/*
 * Routes a date-axis request, held as an untyped object, to the automatic or the manual command
 * according to its runtime type. It then re-dispatches that command through the command context so
 * the matching handler runs.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetGanttDateAxisCommand(object Command);

[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttDateAxisCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttDateAxisCommandHandler : ICommandHandler<SetGanttDateAxisCommand, ICommandContext>
{
    public void Execute(SetGanttDateAxisCommand command, ICommandContext commandContext)
    {
        switch (command.Command)
        {
            case SetGanttDateAxisAutomaticCommand com:
                commandContext.Execute(com);
                break;
            case SetGanttDateAxisManualCommand com:
                commandContext.Execute(com);
                break;
            default:
                // Any other type reaches this branch, and so does null, because type patterns
                // never match null.
                throw new ArgumentException("Unsupported gantt axis command");
        }
    }
}
