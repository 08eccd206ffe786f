/*
 * Deletes a Gantt footer by dropping every milestone whose position is a
 * GanttGlobalMilestonePosition; other milestones stay.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class DeleteGanttFooterProcess : IProcess<GanttObject, GanttObject>
{
	private GanttStructure ResolveStructure(GanttStructure structure)
	{
		// With no such milestones, RemoveRange gets an empty sequence and no milestone is removed.
		var footerMilestones = structure.Milestones.Where(m => m.Position is GanttGlobalMilestonePosition);
		var milestones = structure.Milestones.RemoveRange(footerMilestones);
		return structure with { Milestones = milestones };
	}

	public GanttObject Resolve(GanttObject input)
	{
		var structure = ResolveStructure(input.Structure);
		return input.WithStructure(structure);
	}
}
