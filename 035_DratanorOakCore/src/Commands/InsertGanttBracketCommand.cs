/*
 * Inserts a new bracket into a Gantt page object and selects it. Execute draws a fresh bracket key
 * and builds an insert process. When a date format resolves, that process is paired with one that
 * formats the same bracket's label. The result runs as one page object change through the context,
 * then the new bracket is pushed as a direct selection.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Names the Gantt page object, where the bracket goes and its start and end dates; Start also
/// drives the date format lookup.
/// </summary>
public sealed record InsertGanttBracketCommand(PageObjectKey PageObjectKey, IGanttBracketPosition Position, DateTime Start, DateTime End);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<InsertGanttBracketCommand, ICommandContext>), false, "CommandHandlers")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[VisualizeProgress]
[Dratanor.Analytics.TrackMetric("52BFF0D4-42F4-4E6D-8511-CE30CA26EEAC")]
public sealed partial class InsertGanttBracketCommandHandler : ICommandHandler<InsertGanttBracketCommand, ICommandContext> {
    private readonly IUniqueKeyGenerator<GanttBracketKey> _processKeyGenerator;
    private readonly IResultInspector _resultInspector;
    private readonly ISelectionPipeline _selectionPipeline;

    public InsertGanttBracketCommandHandler(IUniqueKeyGenerator<GanttBracketKey> processKeyGenerator, ISelectionPipeline selectionPipeline, IResultInspector resultInspector) {
        _processKeyGenerator = processKeyGenerator;
        _selectionPipeline = selectionPipeline;
        _resultInspector = resultInspector;
    }

    /// <summary>
    /// Both ends are inclusive, so for a bracket of 10–20 Jan a start of 10 Jan or 20 Jan returns
    /// true.
    /// </summary>
    private bool ContainsStart(GanttBracket bracket, DateTime start) {
        if (start < bracket.StartDate || start > bracket.EndDate) { return false; }
        return true;
    }

    /// <summary>
    /// For a 10–20 Jan bracket, 5 Jan gives 10 minus 5 = 5 and 25 Jan gives 25 minus 20 = 5; 15 Jan
    /// lies inside, takes the end branch (15 minus 20 = -5) and Abs returns 5.
    /// </summary>
    private double ResolveDistance(GanttBracket bracket, DateTime start) {
        double distance;
        if (bracket.StartDate >= start) distance = (bracket.StartDate - start).TotalDays;
        else distance = (start - bracket.EndDate).TotalDays;
        return Math.Abs(distance);
    }

    public void Execute(InsertGanttBracketCommand command, ICommandContext ctx) {
        GanttBracketKey bracketKey = _processKeyGenerator.GetNext();
        Dratanor.Data.Infrastructure.Primitives.DateTimeInvariantFormat? dateFormat = ResolveDateFormat(command.PageObjectKey, command.Start);
        InsertGanttBracketProcess insertProcess = new(bracketKey, command.Position, command.Start, command.End, Dratanor.Data.Infrastructure.Text.Empty);
        ChangePageObjectProcess<GanttObject> process;
        // The insert comes before the format process in the composite, and both name the same
        // freshly drawn key, so the label target refers to the bracket being inserted.
        if (dateFormat is not null) process = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, CompositeProcess.Create<GanttObject>([insertProcess, new SetGanttDateFormatProcess(dateFormat, new GanttBracketLabelCustomizationTarget(bracketKey))]));
        else process = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, insertProcess);
        ctx.Run(process);
        GanttBracketSelectionProcess selectionProcess = new(command.PageObjectKey, bracketKey, SelectionMode.Direct);
        // Resolved after Run against the pipeline's last result, so the selection can point at the
        // bracket just added.
        _selectionPipeline.Push(selectionProcess.Resolve(_selectionPipeline.LastResult));
    }
}
