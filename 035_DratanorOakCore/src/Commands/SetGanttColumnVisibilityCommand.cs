/*
 * Hides or shows one column of a Gantt object's structure. The handler nests a column-visibility
 * step inside a structure-change step. It then wraps both in a page-object change bound to
 * GanttObject and hands the result to the command context to run.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetGanttColumnVisibilityCommand(PageObjectKey PageObjectKey, StructureDimensionKey Key, bool Visible);

[VisualizeProgress]
[Analytics.TrackMetric("261e1b2d-d3ff-499b-893d-7d96ebcf2938")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[CanHideSelectedGanttColumn]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttColumnVisibilityCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttColumnVisibilityCommandHandler : ICommandHandler<SetGanttColumnVisibilityCommand, ICommandContext>
{
    public void Execute(SetGanttColumnVisibilityCommand command, ICommandContext ctx)
    {
        // The process is built from the inside out: the column step for dimension Key goes into
        // the structure step, which goes into the page-object step that locates the object by
        // PageObjectKey.
        var process = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, new SetGanttStructureProcess(new SetGanttColumnVisibilityProcess(command.Key, command.Visible)));
        ctx.Run(process);
    }
}
