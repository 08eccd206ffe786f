/*
 * Defines the command that carries a date format, a styling target and a Gantt page object key.
 * Its handler applies the command by running a SetGanttDateFormatProcess inside a GanttObject
 * page-object change.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// A positional record, so two commands with equal format, target and key compare as equal.
/// </summary>
public record SetGanttDateFormatCommand(DateTimeInvariantFormat DateFormat, Modification.Styling.IStaticCustomizationTarget Target, DocumentModel.PageObjectKey PageObjectKey);

[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttDateFormatCommand, ICommandContext>))]
public sealed class SetGanttDateFormatCommandHandler : ICommandHandler<SetGanttDateFormatCommand, ICommandContext>
{
    public void Execute(SetGanttDateFormatCommand command, ICommandContext ctx)
    {
        ctx.Run(ChangePageObjectProcess.Create<DocumentModel.GanttObject>(command.PageObjectKey, new SetGanttDateFormatProcess(command.DateFormat, command.Target)));
    }
}
