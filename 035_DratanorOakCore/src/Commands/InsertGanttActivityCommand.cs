/*
 * Adds a Gantt activity at a given index, applies a previewed style when there is one, and selects
 * the new activity. A single generated key links the insert, the optional style step and the
 * selection, so all three refer to the same activity. The change runs as one page-object process,
 * and the selection is pushed only after it.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;
using Dratanor.Analytics;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Index is used both for the style preview and for the insert process.
/// </summary>
public sealed record InsertGanttActivityCommand(
    PageObjectKey PageObjectKey,
    int Index);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<InsertGanttActivityCommand, ICommandContext>), false,
    "CommandHandlers", null)]
[VisualizeProgress]
[TrackMetric("40378183-11b2-4741-85c1-3eead492fbfd")]
[RequiredLicenseCapability(LicenseCapability.Create)]
public sealed class InsertGanttActivityCommandHandler(
    IUniqueKeyGenerator<StructureDimensionKey> keyGenerator,
    ISelectionPipeline selectionPipeline,
    IGanttStyleInspector ganttStyleInspector)
    : ICommandHandler<InsertGanttActivityCommand, ICommandContext>
{
    private readonly ISelectionPipeline _selectionPipeline = selectionPipeline;
    private readonly IGanttStyleInspector _ganttStyleInspector = ganttStyleInspector;

    public void Execute(InsertGanttActivityCommand command, ICommandContext ctx)
    {
        // The key is generated once, before anything runs, so every later step can reuse the same
        // value.
        var coreStyleKey = keyGenerator.GetNext();

        // The style preview is taken before the insert; a null result means no style process is
        // added.
        var style = _ganttStyleInspector.PreviewActivityStyle(command.PageObjectKey, command.Index);

        // When there is a style, the insert and style steps run together as one composite process,
        // with the insert listed first.
        var changePageObject = style is null
            ? ChangePageObjectProcess.Create(command.PageObjectKey,
                new InsertGanttActivityProcess(coreStyleKey, command.Index))
            : ChangePageObjectProcess.Create(command.PageObjectKey,
                CompositeProcess.Create<GanttObject>([
                    new InsertGanttActivityProcess(coreStyleKey, command.Index),
                    new SetGanttActivityStyleProcess(coreStyleKey, style)
                ]));

        ctx.Run(changePageObject);

        // The selection names only the new activity's key.
        var selectProcess = new GanttActivitiesSelectionProcess(command.PageObjectKey, [coreStyleKey]);

        // The selection is resolved against the pipeline's last result and then pushed onto the
        // pipeline.
        _selectionPipeline.Push(selectProcess.Resolve(_selectionPipeline.LastResult));
    }
}
