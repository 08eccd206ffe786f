using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Agenda;

/// <summary>
/// Identifies a column of an agenda (title, duration, responsible ...).
/// </summary>
public readonly record struct AgendaStructureColumnKey(Guid Id)
{
    public sealed class Serializer : CompositeSerializer<AgendaStructureColumnKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<Guid>(0, nameof(Id));
        }
    }
}
