/*
 * Moves Gantt processes within a Gantt page object and then selects them. Execute first rejects
 * any entry whose start is not strictly before its end. It then runs a change process that wraps
 * the move and the activity-index delta. Finally it pushes a selection of the moved process keys
 * onto the selection pipeline, resolved against the pipeline's last result.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public sealed record MoveGanttElementsCommand(
    PageObjectKey PageObjectKey,
    ImmutableArray<(GanttProcessKey, DateTime, DateTime)> Processes,
    int DeltaActivityIndex
);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<MoveGanttElementsCommand, ICommandContext>))]
[VisualizeProgress]
[TrackMetric("19c97ed2-6073-4adf-8425-88ce02b482c9")]
[RequiredLicenseCapability(LicenseCapability.Manipulation)]
public sealed class MoveGanttElementsCommandHandler : ICommandHandler<MoveGanttElementsCommand, ICommandContext>
{
    private readonly ISelectionPipeline _selectionPipeline;

    public MoveGanttElementsCommandHandler(ISelectionPipeline selectionPipeline)
    {
        _selectionPipeline = selectionPipeline;
    }

    /// <summary>
    /// Throws on the first tuple whose start equals or follows its end, so start 10:00 with end
    /// 10:00 fails; an empty array passes.
    /// </summary>
    void ValidateProcesses(ImmutableArray<(GanttProcessKey, DateTime, DateTime)> processes)
    {
        foreach (var process in processes)
        {
            if (process.Item2 >= process.Item3)
            {
                throw new ArgumentException("Start date is the same or after End date");
            }
        }
    }

    public void Execute(MoveGanttElementsCommand command, ICommandContext ctx)
    {
        // Validation comes first, so an invalid range throws before any change process is run.
        ValidateProcesses(command.Processes);

        var changeProcess = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, new MoveGanttProcessesProcess(command.Processes, command.DeltaActivityIndex));
        ctx.Run(changeProcess);

        var setSelectionProcess = new SetGanttProcessSelectionProcess(
            command.PageObjectKey,
            command.Processes.Select(x => x.Item1).ToImmutableHashSet()
        );

        _selectionPipeline.Push(setSelectionProcess.Resolve(_selectionPipeline.LastResult));
    }
}
