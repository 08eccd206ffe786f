/*
 * Lowers an agenda chapter's indentation by one level, returning the result of WithData with a
 * record copy whose ChapterLevel is decremented.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class AgendaDecrementIndentationProcess : IProcess<AgendaChapterObject, AgendaChapterObject>
{
	public AgendaChapterObject Resolve(AgendaChapterObject input)
	{
		// At or below the minimum level the same input object is returned, with no change.
		if (input.Data.ChapterLevel <= ChapterLevel.MinLevel)
			return input;
		var newData = input.Data with
		{
			ChapterLevel = input.Data.ChapterLevel.Decrement()
		};
		return input.WithData(newData);
	}
}
