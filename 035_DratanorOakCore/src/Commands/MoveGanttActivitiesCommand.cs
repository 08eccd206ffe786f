/*
 * Turns a request to move Gantt activities into a change on one Gantt page object. The handler
 * wraps a MoveGanttActivitiesProcess, built from the activity keys and target index, in a
 * ChangePageObjectProcess typed to GanttObject, then runs it through the command context.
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
/// MoveToIndex is passed to the process unchanged, and its range is not checked here.
/// </summary>
public sealed record MoveGanttActivitiesCommand(
    PageObjectKey PageObjectKey,
    ImmutableArray<StructureDimensionKey> ActivityKeys,
    int MoveToIndex);

[VisualizeProgress]
[TrackMetric("B6E65A7A-E9BE-4F46-895E-B77BA53C632A")]
[RequiredLicenseCapability(LicenseCapability.Manipulation)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<MoveGanttActivitiesCommand, ICommandContext>))]
public sealed class MoveGanttActivitiesCommandHandler : ICommandHandler<MoveGanttActivitiesCommand, ICommandContext>
{
    public void Execute(MoveGanttActivitiesCommand command, ICommandContext ctx)
    {
        var changeProcess = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, 
            new MoveGanttActivitiesProcess(command.ActivityKeys, command.MoveToIndex)); 
        ctx.Run(changeProcess);
    }
}
