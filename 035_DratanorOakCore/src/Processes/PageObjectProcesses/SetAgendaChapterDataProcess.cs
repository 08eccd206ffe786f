/*
 * Writes text content into one column of an agenda chapter's data, chosen by the target. Title,
 * responsible or description each receive Value.Content through a record copy. Any other target
 * leaves the data untouched.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetAgendaChapterDataProcess : IProcess<AgendaChapterObject, AgendaChapterObject>
{
    public SetAgendaChapterDataProcess(TextContentSetOperation value, AgendaStructureColumnTarget target)
    {
        Value = value;
        Target = target;
    }

    public AgendaStructureColumnTarget Target { get; }
    public TextContentSetOperation Value { get; }

    public AgendaChapterObject Resolve(AgendaChapterObject input)
    {
        AgendaChapterData chapterData = Target switch
        {
            AgendaStructureColumnTarget.Title => input.Data with { Title = Value.Content },
            AgendaStructureColumnTarget.Responsible => input.Data with { Responsible = Value.Content },
            AgendaStructureColumnTarget.Description => input.Data with { Description = Value.Content },
            _ => input.Data,
        };

        // An unmatched target yields the very same data instance, so the input is returned as is
        // instead of being copied through WithData.
        if (!ReferenceEquals(chapterData, input.Data))
        {
            return input.WithData(chapterData);
        }

        return input;
    }
}
