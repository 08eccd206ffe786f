/*
 * Deletes Gantt activities from a page object, then moves the selection to a nearby activity.
 * Before the delete, the handler notes which activity follows the last deleted key in the
 * flattened swimlane order. It then runs the delete inside a page-object change process and reads
 * the activities again. Finally it pushes a selection of the noted activity, or of the last one
 * still present, onto the selection pipeline.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;
using Dratanor.WebApi.Models;


namespace Dratanor.Oak.Core.Commands;

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DeleteGanttActivityCommand, ICommandContext>))]
[TrackMetric("8163655B-3377-478A-A879-B8D704EBCF6B")]
[RequiredLicenseCapability(LicenseCapability.Restructure)]
[VisualizeProgress]
public sealed class DeleteGanttActivityCommandHandler : ICommandHandler<DeleteGanttActivityCommand, ICommandContext>
{
	private readonly IUniqueKeyGenerator<StructureDimensionKey> _keyGenerator;
	private readonly ISelectionPipeline _selectionPipeline;
	/// <summary>
	/// Set at the start of each Execute. GetActivities reads it, so it must be assigned before
	/// GetActivities runs.
	/// </summary>
	private PageObjectKey _pageObjectKey;


	public DeleteGanttActivityCommandHandler(
		ISelectionPipeline selectionPipeline,
		IUniqueKeyGenerator<StructureDimensionKey> keyGenerator)
	{
		_selectionPipeline = selectionPipeline;
		_keyGenerator = keyGenerator;
	}


	/// <summary>
	/// Flattens every swimlane's activities in swimlane order. If the last selection result has no
	/// Gantt result for the key, the list is empty.
	/// </summary>
	private ImmutableList<Core.Gantt.GanttActivity> GetActivities() =>
		_selectionPipeline.LastResult
			.FindPageObjectResult<GanttObjectSelectionResult>(_pageObjectKey)
			?.GanttObjectResult.GanttObject.Structure.Swimlanes
			.SelectMany(x => x.Activities).ToImmutableList()
		?? ImmutableList<Core.Gantt.GanttActivity>.Empty;


	public void Execute(DeleteGanttActivityCommand command, ICommandContext ctx)
	{
		_pageObjectKey = command.PageObjectKey;
		// For example, with activities A, B, C and a last key of B, SkipWhile leaves B, C, so the
		// result is C. If B is the final activity, or is not found, the result is null.
		var nextOrLastActivity = GetActivities()
			.SkipWhile(a => a.StructureKey != command.ActivityKeys.Last())
			.ElementAtOrDefault(1);

		var changeProcess = ChangePageObjectProcess.Create(
			command.PageObjectKey,
			new DeleteGanttActivityProcess(_keyGenerator, command.ActivityKeys));

		ctx.Run(changeProcess);

		// Read again after the delete, so the check and the fallback only see activities that
		// remain.
		var activities = GetActivities();
		if (activities.Any())
		{
			// When no following activity was found, the final remaining activity is selected
			// instead.
			nextOrLastActivity ??= activities.Last();
			var process = new GanttActivitiesSelectionProcess(
				command.PageObjectKey,
				ImmutableHashSet.Create(nextOrLastActivity.StructureKey));
			// The selection is resolved against the pipeline's latest result before it is pushed.
			_selectionPipeline.Push(process.Resolve(_selectionPipeline.LastResult));
		}
	}
}

public sealed class DeleteGanttActivityCommand
{
	public DeleteGanttActivityCommand(
		PageObjectKey pageObjectKey,
		params StructureDimensionKey[] activityKeys)
	{
		this.PageObjectKey = pageObjectKey;
		this.ActivityKeys = activityKeys;
	}

	public StructureDimensionKey[] ActivityKeys { get; private set; }

	public PageObjectKey PageObjectKey { get; private set; }
}
