/*
 * Reorders columns of one Gantt page object. The handler wraps a MoveGanttColumnsProcess, given
 * the column keys and an optional key to place them before, in a ChangePageObjectProcess for
 * GanttObject, then runs it through the command context.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// BeforeKey is nullable and is forwarded unchanged, so a null value reaches
/// MoveGanttColumnsProcess as it is.
/// </summary>
public sealed record MoveGanttColumnsCommand(
    PageObjectKey PageObjectKey,
    ImmutableArray<StructureDimensionKey> ColumnKeys,
    StructureDimensionKey? BeforeKey);

[VisualizeProgress]
[TrackMetric("5b8ba6a6-cd26-42e5-b520-a6020e77c851")]
[RequiredLicenseCapability(LicenseCapability.Manipulation)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<MoveGanttColumnsCommand, ICommandContext>))]
public sealed class MoveGanttColumnsCommandHandler : ICommandHandler<MoveGanttColumnsCommand, ICommandContext>
{
    public void Execute(MoveGanttColumnsCommand command, ICommandContext ctx)
    {
        var changeProcess = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, 
            new MoveGanttColumnsProcess(command.ColumnKeys, command.BeforeKey)); 
        ctx.Run(changeProcess);
    }
}
