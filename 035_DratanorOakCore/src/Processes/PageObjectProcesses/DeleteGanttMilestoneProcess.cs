/*
 * Removes from a Gantt structure every milestone whose key appears in MilestoneKeys; keys that
 * match no milestone are ignored.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class DeleteGanttMilestoneProcess : IProcess<GanttObject, GanttObject>
{
	public DeleteGanttMilestoneProcess(ImmutableArray<GanttMilestoneKey> milestoneKeys)
	{
		MilestoneKeys = milestoneKeys;
	}

	public ImmutableArray<GanttMilestoneKey> MilestoneKeys { get; }

	private GanttStructure ResolveStructure(GanttStructure structure)
	{
		// Matches are taken from the structure's own milestone list, so RemoveRange gets the very
		// items to remove.
		var milestonesToDelete = structure.Milestones.Where(x => MilestoneKeys.Contains(x.Key));
		var milestones = structure.Milestones.RemoveRange(milestonesToDelete);
		return structure with { Milestones = milestones };
	}

	public GanttObject Resolve(GanttObject input)
	{
		var structure = ResolveStructure(input.Structure);
		return input.WithStructure(structure);
	}
}
