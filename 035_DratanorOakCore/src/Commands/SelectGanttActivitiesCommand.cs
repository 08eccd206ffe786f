/*
 * Selects a set of Gantt activities on one page object. The handler builds a
 * GanttActivitiesSelectionProcess from the command's page object key and activity keys. It then
 * resolves that process against the pipeline's last result and pushes the resolved selection.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public sealed record SelectGanttActivitiesCommand(
	PageObjectKey PageObjectKey, ImmutableHashSet<StructureDimensionKey> ActivityKeys);

[VisualizeProgress]
[TrackMetric("32623d3b-39f9-49f8-98b4-54d580c727f3")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SelectGanttActivitiesCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SelectGanttActivitiesCommandHandler(
	ISelectionPipeline selectionPipeline)
	: ICommandHandler<SelectGanttActivitiesCommand, ICommandContext>
{
	public void Execute(SelectGanttActivitiesCommand command, ICommandContext ctx)
	{
		var process = new GanttActivitiesSelectionProcess(command.PageObjectKey, command.ActivityKeys);
		// LastResult is read before Push, so the process works from the selection that was current
		// before this command ran.
		selectionPipeline.Push(process.Resolve(selectionPipeline.LastResult));
	}
}
