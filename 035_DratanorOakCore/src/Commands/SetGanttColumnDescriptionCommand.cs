/*
 * Sets the description text of one column of a Gantt object by building a page-object change
 * process around a column-description process and running it through the command context.
 */
using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.Data.Infrastructure;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using ProjectProcesses = Dratanor.Oak.Core.Processes.ProjectProcesses;


namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// The text operation is passed through as is; unlike the bracket label command, empty content is
/// not replaced here.
/// </summary>
public sealed record SetGanttColumnDescriptionCommand(PageObjectKey PageObjectKey, StructureDimensionKey ColumnKey, TextContentSetOperation Value) ;

[TrackMetric("50DF770A-5A9D-40CD-A611-409F60F71934")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttColumnDescriptionCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttColumnDescriptionCommandHandler : ICommandHandler<SetGanttColumnDescriptionCommand, ICommandContext>
{
    public void Execute(SetGanttColumnDescriptionCommand command, ICommandContext ctx)
    {
        var process = ProjectProcesses.ChangePageObjectProcess.Create<GanttObject>(
            command.PageObjectKey,
            new SetGanttColumnDescriptionProcess(command.ColumnKey, command.Value));

        // The process is only built above; nothing changes until the context runs it.
        ctx.Run(process);
    }
}
