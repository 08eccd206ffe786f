/*
 * Selects one Gantt activity on a page object according to a SelectionMode. The handler passes the
 * key, the activity and the mode to a GanttActivitySelectionWithModeProcess. That process is
 * resolved against the pipeline's last result, so the outcome can depend on the current selection,
 * and the resolved selection is then pushed.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public sealed record SelectGanttActivitiesWithModeCommand(
	PageObjectKey PageObjectKey,
	StructureDimensionKey ActivityKey,
	SelectionMode SelectionMode);

[VisualizeProgress]
[TrackMetric("32623d3b-39f9-49f8-98b4-54d580c727f3")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SelectGanttActivitiesWithModeCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SelectGanttActivitiesWithModeCommandHandler(
	ISelectionPipeline selectionPipeline)
	: ICommandHandler<SelectGanttActivitiesWithModeCommand, ICommandContext>
{
	public void Execute(SelectGanttActivitiesWithModeCommand command, ICommandContext ctx)
	{
		var process = new GanttActivitySelectionWithModeProcess(
			command.PageObjectKey, command.ActivityKey, command.SelectionMode);
		// Only the resolved selection reaches the pipeline; the process object is discarded once
		// Execute returns.
		selectionPipeline.Push(process.Resolve(selectionPipeline.LastResult));
	}
}
