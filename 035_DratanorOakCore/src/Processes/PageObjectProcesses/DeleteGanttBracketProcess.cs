/*
 * Removes from a Gantt structure every bracket whose key appears in BracketKeys; keys that match
 * no bracket are ignored.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Gantt;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class DeleteGanttBracketProcess : IProcess<GanttObject, GanttObject>
{
	public DeleteGanttBracketProcess(ImmutableArray<GanttBracketKey> bracketKeys)
	{
		BracketKeys = bracketKeys;
	}

	public ImmutableArray<GanttBracketKey> BracketKeys { get; }

	private GanttStructure ResolveStructure(GanttStructure structure)
	{
		// Matches are taken from the structure's own bracket list, so RemoveRange gets the very
		// items to remove.
		var bracketsToDelete = structure.Brackets.Where(x => BracketKeys.Contains(x.Key));
		var brackets = structure.Brackets.RemoveRange(bracketsToDelete);
		return structure with { Brackets = brackets };
	}

	public GanttObject Resolve(GanttObject input)
	{
		var structure = ResolveStructure(input.Structure);
		return input.WithStructure(structure);
	}
}
