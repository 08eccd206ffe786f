/*
 * Strips the given Gantt process keys from every activity in every swimlane and returns the Gantt
 * object with the rebuilt structure. Each key is looked up and removed on its own, and activities
 * and swimlanes stay even when all their processes are gone.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class DeleteGanttProcessProcess : IProcess<GanttObject, GanttObject>
{
	private readonly GanttProcessKey[] _ganttProcessKeys;

	public DeleteGanttProcessProcess(params GanttProcessKey[] ganttProcessKeys)
	{
		_ganttProcessKeys = ganttProcessKeys;
	}

	private GanttActivity MapActivities(GanttActivity activity)
	{
		foreach (var processKey in _ganttProcessKeys)
		{
			activity = RemoveProcessFromActivity(activity, processKey);
		}

		return activity;
	}

	private GanttSwimlane MapSwimlane(GanttSwimlane swimlane)
	{
		return swimlane with { Activities = swimlane.Activities.Select(MapActivities).ToImmutableList() };
	}

	private GanttActivity RemoveProcessFromActivity(GanttActivity activity, GanttProcessKey processKey)
	{
		var findProcess = activity.Processes.Find(p => p.Key.Equals(processKey));
		// When no process has an equal key, the activity comes back unchanged; otherwise only the
		// found process is removed for this key.
		if (findProcess == null)
		{
			return activity;
		}

		return activity with { Processes = activity.Processes.Remove(findProcess) };
	}

	private GanttStructure ResolveStructure(GanttStructure structure)
	{
		// Every swimlane and activity is mapped again, even those that hold none of the keys.
		return structure with { Swimlanes = structure.Swimlanes.Select(MapSwimlane).ToImmutableList() };
	}

	public GanttObject Resolve(GanttObject input)
	{
		var structure = ResolveStructure(input.Structure);
		return input.WithStructure(structure);
	}
}
