/*
 * Shows or hides one agenda structure column for an agenda object. It wraps a
 * SetAgendaColumnVisibilityProcess in a ChangeAgendaMasterProcess keyed by the object and runs it
 * through the command context. Unlike the link and harmonize commands, it requires only the Edit
 * capability.
 */
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.Agenda;

public sealed record SetAgendaObjectColumnVisibilityCommand(
    PageObjectKey ObjectKey,
    AgendaStructureColumnKey ColumnKey,
    bool IsVisible);

[VisualizeProgress]
[Analytics.TrackMetric("04FB6A08-AD40-4FA5-9256-7C0F03A325BE")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAgendaObjectColumnVisibilityCommand, ICommandContext>), false, "CommandHandlers")]
public class SetAgendaObjectColumnVisibilityCommandHandler : ICommandHandler<SetAgendaObjectColumnVisibilityCommand, ICommandContext>
{
    public void Execute(SetAgendaObjectColumnVisibilityCommand command, ICommandContext ctx)
    {
        // The inner process carries only the column and the visibility flag; the wrapper on the
        // next line supplies which object it applies to.
        var process = new SetAgendaColumnVisibilityProcess(command.ColumnKey, command.IsVisible);
        var harmonizeProcess = new ChangeAgendaMasterProcess(command.ObjectKey, process);

        ctx.Run(harmonizeProcess);
    }
}
