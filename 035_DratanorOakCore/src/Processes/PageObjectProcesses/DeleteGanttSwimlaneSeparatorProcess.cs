/*
 * Deletes the separators above the given swimlanes by merging each selected swimlane's activities
 * into the nearest kept swimlane before it. The first swimlane is kept even when selected, as no
 * swimlane lies above it.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class DeleteGanttSwimlaneSeparatorProcess : IProcess<GanttObject, GanttObject>
{
	private readonly GanttSwimlaneKey[] _ganttSwimlaneKeys;

	public DeleteGanttSwimlaneSeparatorProcess(params GanttSwimlaneKey[] ganttSwimlaneKeys)
	{
		_ganttSwimlaneKeys = ganttSwimlaneKeys;
	}

	public GanttSwimlaneKey[] Keys => _ganttSwimlaneKeys;

	private GanttStructure ResolveStructure(GanttStructure structure)
	{
		var map = structure.Swimlanes.Select((o, i) => (i, o, _ganttSwimlaneKeys.Contains(o.Key)));
		// keepMap holds the swimlanes to merge away: selected ones after index 0.
		var keepMap = map.Skip(1).Where(o => o.Item3).ToDictionary(i => i.i, o => o.o);
		// removeMap holds the swimlanes that survive: index 0 and every unselected one.
		var removeMap = map.Where(o => o.i == 0 || o.Item3 == false).ToDictionary(i => i.i, o => o.o);

		foreach (var swimlaneSet in keepMap)
		{
			// Picks the last surviving swimlane whose index is lower. Example: A, B, C with B and
			// C selected gives removeMap {0: A}, so both merges target A and one swimlane with all
			// three activity lists is left.
			var match = removeMap.TakeWhile(o => o.Key < swimlaneSet.Key).Last();
			var add = swimlaneSet.Value.Activities;
			var newActivities = match.Value.Activities.AddRange(add);
			var newSwimlane = match.Value with { Activities = newActivities };
			// Writing back to removeMap lets a later merge into the same swimlane build on the
			// activities already added.
			removeMap[match.Key] = newSwimlane;
		}

		return structure with { Swimlanes = removeMap.Select(o => o.Value).ToImmutableList() };
	}

	public GanttObject Resolve(GanttObject input)
	{
		var structure = ResolveStructure(input.Structure);
		return input.WithStructure(structure);
	}
}
