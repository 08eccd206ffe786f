/*
 * Resizes Gantt columns by building a process from the command's per-column sizes. It wraps that
 * process in a change on the Gantt page object and runs it.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.Elements.Primitives;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[RequiredLicenseCapability(LicenseCapability.Manipulation)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ResizeGanttColumnsCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class ResizeGanttColumnsCommandHandler : ICommandHandler<ResizeGanttColumnsCommand, ICommandContext>
{
    public void Execute(ResizeGanttColumnsCommand command, ICommandContext ctx)
    {
        // Unlike the table column handler, no result lookup is needed here, because the process
        // receives only the size map.
        var resizeGanttColumnProcess = new ResizeGanttColumnProcess(command.Sizes);
        var changeProcess = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, resizeGanttColumnProcess);
        ctx.Run(changeProcess);
    }
}
