/*
 * Moves Gantt brackets on one page object, then selects the moved brackets. Execute first runs a
 * ChangePageObjectProcess for the GanttObject, which carries each bracket key with its previous
 * start and end. It then builds a selection process from the same keys and pushes the result into
 * the injected selection pipeline. The selection is built only after the change process has run.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public sealed record MoveGanttBracketsCommand(
    PageObjectKey PageObjectKey,
    ImmutableArray<(GanttBracketKey, DateTime PreviousStart, DateTime PreviousEnd)> Brackets,
    bool ByShade);

[VisualizeProgress]
[TrackMetric("69847EDD-B2D7-49AD-A9EC-AD5651EF0788")]
[RequiredLicenseCapability(LicenseCapability.Manipulation)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<MoveGanttBracketsCommand, ICommandContext>))]
public sealed class MoveGanttBracketsCommandHandler : ICommandHandler<MoveGanttBracketsCommand, ICommandContext>
{
    private readonly ISelectionPipeline _selectionPipeline;
    public MoveGanttBracketsCommandHandler(ISelectionPipeline selectionPipeline)
    {
        _selectionPipeline = selectionPipeline;
    }

    /// <summary>
    /// ByShade chooses the shade-selection process over the plain bracket selection. In both cases
    /// only the bracket keys are collected into a set, so duplicate keys in the command become a
    /// single entry.
    /// </summary>
    IProcess<PageSelectionResult, SelectionSystem.PageSelection> SelectionProcess(MoveGanttBracketsCommand command)
    {
        if (command.ByShade)
        {
            var setSelectShade = new SetGanttBracketShadeSelectionProcess(command.PageObjectKey,
                command.Brackets.Select(x => x.Item1).ToImmutableHashSet());
            return setSelectShade;
        }
        var setSelect = new SetGanttBracketSelectionProcess(command.PageObjectKey,
            command.Brackets.Select(x => x.Item1).ToImmutableHashSet());
        return setSelect;
    }
    public void Execute(MoveGanttBracketsCommand command, ICommandContext commandContext)
    {
        var changeProcess = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, 
            new MoveGanttBracketsProcess(command.Brackets)); 
        commandContext.Run(changeProcess);
        var selectionP = SelectionProcess(command);
        // The selection process is resolved against the pipeline's LastResult at this point, after
        // the move, and the resolved result is pushed as the new pipeline entry.
        _selectionPipeline.Push(selectionP.Resolve(_selectionPipeline.LastResult));
    }
}
