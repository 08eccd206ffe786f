/*
 * Inserts a milestone into a Gantt page object, styles it from a preview the style inspector
 * computes for its activity and date, and selects it. Execute puts the insert first in a list,
 * then adds processes for line thickness, style and date format as the position and preview call
 * for. It runs the list as one composite inside a page object change, then pushes a direct
 * selection of the new milestone.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Position decides whether the milestone hangs on an activity or is global; Label goes to the
/// insert unchanged.
/// </summary>
public sealed record InsertGanttMilestoneCommand(PageObjectKey PageObjectKey, DateTime DateTime, IGanttMilestonePosition Position, Text Label);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<InsertGanttMilestoneCommand, ICommandContext>), false, "CommandHandlers")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[VisualizeProgress]
[Dratanor.Analytics.TrackMetric("94F0DF2E-C4A9-4981-B2B0-849EFFCC2AA0")]
public sealed class InsertGanttMilestoneCommandHandler : ICommandHandler<InsertGanttMilestoneCommand, ICommandContext> {
    private readonly IGanttStyleInspector _ganttStyleInspector;
    private readonly IUniqueKeyGenerator<GanttMilestoneKey> _milestoneKeyGenerator;
    private readonly ISelectionPipeline _selectionPipeline;

    public InsertGanttMilestoneCommandHandler(IUniqueKeyGenerator<GanttMilestoneKey> milestoneKeyGenerator, ISelectionPipeline selectionPipeline, IGanttStyleInspector ganttStyleInspector) {
        _milestoneKeyGenerator = milestoneKeyGenerator;
        _selectionPipeline = selectionPipeline;
        _ganttStyleInspector = ganttStyleInspector;
    }

    public void Execute(InsertGanttMilestoneCommand command, ICommandContext ctx) {
        GanttMilestoneKey milestoneKey = _milestoneKeyGenerator.GetNext();
        // Shared by the thickness and style processes so both address the milestone the insert
        // creates under this key.
        GanttMilestoneCustomizationTarget customizationTarget = new(milestoneKey);
        // Only an activity position yields an activity key; a global or any other position passes
        // null to the preview lookup.
        Dratanor.Oak.Core.Tables.StructureDimensionKey? activityKey = command.Position is GanttActivityMilestonePosition activityPosition ? activityPosition.ActivityKey : null;
        GanttMilestonePreviewStyle? previewStyle = _ganttStyleInspector.PreviewMilestoneStyle(command.PageObjectKey, activityKey, command.DateTime);
        // The insert is placed ahead of every customizing process added below.
        List<IProcess<GanttObject, GanttObject>> processes =
        [
            new InsertGanttMilestoneProcess(milestoneKey, command.DateTime, command.Position, command.Label)
        ];

        // Global milestones get a fixed line thickness of 0.75; activity milestones get no
        // thickness process here.
        if (command.Position is GanttGlobalMilestonePosition) {
            processes.Add(new SetGanttObjectLineThicknessProcess(customizationTarget, 0.75));
        }

        // A null preview adds nothing; otherwise style and date format are each added only when
        // present, so a global milestone ends with one to four processes.
        if (previewStyle is not null) {
            if (previewStyle.Style is not null) {
                processes.Add(new SetGanttMilestoneStyleProcess(customizationTarget, previewStyle.Style));
            }

            if (previewStyle.DateFormat is not null) {
                processes.Add(new SetGanttDateFormatProcess(previewStyle.DateFormat, new GanttMilestoneLabelCustomizationTarget(milestoneKey)));
            }
        }

        CompositeProcess<GanttObject> process = CompositeProcess.Create(processes);
        ctx.Run(ChangePageObjectProcess.Create(command.PageObjectKey, process));
        GanttMilestoneSelectionProcess selectionProcess = new(command.PageObjectKey, milestoneKey, SelectionMode.Direct);
        // Resolved after the run from the pipeline's last result, making the new milestone the
        // direct selection.
        _selectionPipeline.Push(selectionProcess.Resolve(_selectionPipeline.LastResult));
    }
}
