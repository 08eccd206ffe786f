/*
 * Bracket position with no per-activity key; its serializer registers no members, so it carries no
 * data.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Gantt;

public sealed record GanttGlobalBracketPosition() : IGanttBracketPosition
{
    public sealed class Serializer : CompositeSerializer<GanttGlobalBracketPosition>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
