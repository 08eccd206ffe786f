/*
 * Moves Gantt milestones within a Gantt page object and selects them afterwards. Execute runs a
 * change process that wraps the milestone move with the activity-index delta. It then builds a
 * selection from the moved milestone keys and pushes it onto the selection pipeline, resolved
 * against the pipeline's last result. No date check is made here, unlike the handler for
 * processes.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public sealed record MoveGanttMilestonesCommand(
    PageObjectKey PageObjectKey,
    ImmutableArray<(GanttMilestoneKey, DateTime, GanttMilestoneLocation)> Milestones,
    int DeltaActivityIndex
);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<MoveGanttMilestonesCommand, ICommandContext>))]
[VisualizeProgress]
[TrackMetric("9AF1FB66-370A-4E45-AA75-D269C44EAC25")]
[RequiredLicenseCapability(LicenseCapability.Manipulation)]
public sealed class MoveGanttMilestonesCommandHandler : ICommandHandler<MoveGanttMilestonesCommand, ICommandContext>
{
    private readonly ISelectionPipeline _selectionPipeline;

    public MoveGanttMilestonesCommandHandler(ISelectionPipeline selectionPipeline)
    {
        _selectionPipeline = selectionPipeline;
    }

    public void Execute(MoveGanttMilestonesCommand command, ICommandContext commandContext)
    {
        var changeProcess = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, new MoveGanttMilestonesProcess(command.Milestones, command.DeltaActivityIndex));
        commandContext.Run(changeProcess);

        var setSelectionProcess = new SetGanttMilestoneSelectionProcess(
            command.PageObjectKey,
            command.Milestones.Select(x => x.Item1).ToImmutableHashSet()
        );

        // Resolve takes the pipeline's last result as its input, and the resolved selection is
        // pushed as the next result.
        _selectionPipeline.Push(setSelectionProcess.Resolve(_selectionPipeline.LastResult));
    }
}
