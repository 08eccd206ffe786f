/*
 * Checks every requested bar's dates, runs a move of those bars on one Gantt page object through
 * the command context, then selects the moved bars. Selection is updated only after the move has
 * run, by resolving against the pipeline's latest result.
 */
using Dratanor.Analytics;
using Dratanor.Logging;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses.Gantt;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Processes.Selection.Gantt;
using Dratanor.WebApi.Models;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Commands.Gantt;

[VisualizeProgress]
[TrackMetric("{F21CED56-5421-4F66-8E8E-AD7AECA6CCE5}")]
[RequiredLicenseCapability(LicenseCapability.Manipulation)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<MoveGanttBarsCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class MoveGanttBarsCommandHandler : ICommandHandler<MoveGanttBarsCommand, ICommandContext>
{
    private readonly ISelectionPipeline _selectionPipeline;

    public MoveGanttBarsCommandHandler(ISelectionPipeline selectionPipeline)
    {
        _selectionPipeline = selectionPipeline;
    }
    
    /// <summary>
    /// Rejects the whole command if any bar has start at or after end, for example equal start and
    /// end; an empty array passes.
    /// </summary>
    private void ValidateBars(ImmutableArray<(GanttBarKey key, DateTime start, DateTime end)> processes)
    {
        foreach (var bar in processes)
        {
            if (bar.start >= bar.end)
            {
                throw new ArgumentException("Start date is the same or after End date");
            }
        }
    }

    public void Execute(MoveGanttBarsCommand command, ICommandContext commandContext)
    {
        // Validation precedes Run, so an invalid bar leaves the document untouched.
        ValidateBars(command.Bars);

        ChangePageObjectProcess<GanttObject> process = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey,
            new MoveGanttBarsProcess(command.Bars, command.DeltaActivityIndex));

        commandContext.Run(process);

        // Only keys matter for selection; duplicate keys collapse in the hash set.
        var setGanttBarSelectionProcess = new SetGanttBarSelectionProcess(command.PageObjectKey, command.Bars.Select(x => x.key).ToImmutableHashSet());

        // Resolving against LastResult builds the new selection from the current selection state.
        _selectionPipeline.Push(setGanttBarSelectionProcess.Resolve(_selectionPipeline.LastResult));
    }
}
