/*
 * Selects a Gantt column based on an activity key and a SelectionMode. It has the same command
 * shape as the mode-based activity selection but builds a GanttColumnSelectionProcess. The handler
 * resolves that process against the pipeline's last result and pushes the result.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public sealed record SelectGanttColumnCommand(
	PageObjectKey PageObjectKey,
	StructureDimensionKey ActivityKey,
	SelectionMode SelectionMode);

[VisualizeProgress]
[TrackMetric("B4EB4947-6B92-44A2-BB5C-482FA8FBF0D1")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SelectGanttColumnCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SelectGanttColumnCommandHandler(
	ISelectionPipeline selectionPipeline)
	: ICommandHandler<SelectGanttColumnCommand, ICommandContext>
{
	public void Execute(SelectGanttColumnCommand command, ICommandContext ctx)
	{
		// The process receives the activity key, not a column key.
		var process = new GanttColumnSelectionProcess(
			command.PageObjectKey, command.ActivityKey, command.SelectionMode);
		selectionPipeline.Push(process.Resolve(selectionPipeline.LastResult));
	}
}
