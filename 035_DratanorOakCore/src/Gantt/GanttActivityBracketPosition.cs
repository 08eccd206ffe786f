/*
 * Bracket position tied to one activity's structure key, serialized as a composite with a single
 * member.
 */
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Gantt;

public sealed record GanttActivityBracketPosition(
        StructureDimensionKey ActivityKey
    ) : IGanttBracketPosition
{
    public sealed class Serializer : CompositeSerializer<GanttActivityBracketPosition>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Id 0 marks where this key sits in the serialized data.
            RegisterMember<StructureDimensionKey>(0u, "ActivityKey");
        }
    }
}
