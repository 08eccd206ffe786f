/*
 * Raises an agenda chapter's indentation by one level, returning the result of WithData with a
 * record copy whose ChapterLevel is incremented.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class AgendaIncrementIndentationProcess : IProcess<AgendaChapterObject, AgendaChapterObject>
{
	public AgendaChapterObject Resolve(AgendaChapterObject input)
	{
		// At or above the maximum level the same input object is returned, with no change.
		if (input.Data.ChapterLevel >= ChapterLevel.MaxLevel)
			return input;
		var newData = input.Data with
		{
			ChapterLevel = input.Data.ChapterLevel.Increment()
		};
		return input.WithData(newData);
	}
}
