/*
 * Removes the given activities from every swimlane of a Gantt structure and drops swimlanes left
 * with no activities. If no activity remains anywhere, the structure gets one new swimlane holding
 * a blank activity whose key comes from the generator, so the chart still has a row to place
 * activities on.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class DeleteGanttActivityProcess : IProcess<GanttObject, GanttObject>
{
	private readonly StructureDimensionKey[] _activityKeys;
	private readonly IUniqueKeyGenerator<StructureDimensionKey> _keyGenerator;

	public DeleteGanttActivityProcess(IUniqueKeyGenerator<StructureDimensionKey> keyGenerator, params StructureDimensionKey[] activityKeys)
	{
		_keyGenerator = keyGenerator;
		_activityKeys = activityKeys;
	}

	private GanttStructure ResolveStructure(GanttStructure structure)
	{
		return structure with { Swimlanes = ResolveSwimlanes(structure.Swimlanes) };
	}

	private GanttSwimlane ResolveSwimlane(GanttSwimlane swimlane)
	{
		var activities = swimlane.Activities
			.RemoveAll(a => _activityKeys.Contains(a.StructureKey));

		return swimlane with { Activities = activities };
	}

	private ImmutableList<GanttSwimlane> ResolveSwimlanes(ImmutableList<GanttSwimlane> swimlanes)
	{
		// Loops over a snapshot array while reassigning the immutable list, so Remove and Replace
		// look up each original swimlane in the list as changed so far.
		foreach (var swimlane in swimlanes.ToArray())
		{
			var newSwimlane = ResolveSwimlane(swimlane);
			// This also drops swimlanes that were already empty before the deletion.
			if (newSwimlane.Activities.IsEmpty)
				swimlanes = swimlanes.Remove(swimlane);
			else
				swimlanes = swimlanes.Replace(swimlane, newSwimlane);
		}

		return swimlanes;
	}

	public GanttObject Resolve(GanttObject input)
	{
		var structure = ResolveStructure(input.Structure);

		// if we refuse to delete the last upon-which-activities-are-placed structure, we need to prepare a new row with activity
		if (structure.Swimlanes.Sum(x => x.Activities.Count) == 0)
			structure = structure with
			{
				Swimlanes = [
					new GanttSwimlane(
						GanttSwimlaneKey.CreateUnique(),
						[new GanttActivity(_keyGenerator.GetNext(), Text.Empty, Text.Empty, Text.Empty, FunctionalList<GanttProcess>.Empty, FunctionalList<GanttBar>.Empty, 0)])
				]
			};

		return input.WithStructure(structure);
	}
}
