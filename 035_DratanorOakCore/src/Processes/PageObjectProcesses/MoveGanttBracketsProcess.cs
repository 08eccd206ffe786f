/*
 * Applies new start and end dates to the Gantt brackets whose keys appear in Brackets, rebuilding
 * the bracket list in its original order and returning the object with it; brackets without an
 * entry keep their dates.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Gantt;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class MoveGanttBracketsProcess(ImmutableArray<(GanttBracketKey, DateTime StartDate, DateTime EndDate)> brackets) : IProcess<GanttObject, GanttObject>
{
    public ImmutableArray<(GanttBracketKey, DateTime StartDate, DateTime EndDate)> Brackets { get; } = brackets;

    private GanttBracket ResolveBracket(GanttBracket bracket)
    {
        // Only the first entry with a matching key is used, so later entries with the same key are
        // ignored.
        var (key, startDate, endDate) = Brackets.Where(x => x.Item1 == bracket.Key).FirstOrDefault();

        // FirstOrDefault gives an all-default tuple when no entry matches, and that case returns
        // the bracket unchanged.
        if (key == default(GanttBracketKey) && startDate == default && endDate == default)
        {
            return bracket;
        }

        return bracket with { StartDate = startDate, EndDate = endDate };
    }

    private ImmutableList<GanttBracket> ResolveBrackets(ImmutableList<GanttBracket> brackets)
    {
        return brackets.Select(x => ResolveBracket(x)).ToImmutableList();
    }

    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        return structure with { Brackets = ResolveBrackets(structure.Brackets) };
    }

    public GanttObject Resolve(GanttObject input)
    {
        var resolved = ResolveStructure(input.Structure);
        return input.WithStructure(resolved);
    }
}
