using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Agenda;

/// <summary>
/// Identifies a chapter of an agenda by the key of the chapter's page object.
/// </summary>
public readonly record struct AgendaStructureChapterKey(Guid Id)
{
    public static AgendaStructureChapterKey CreateFrom(PageObjectKey pageObjectKey) => new(pageObjectKey.Id);

    public PageObjectKey ToPageObjectKey() => PageObjectKey.Create(Id);

    public sealed class Serializer : CompositeSerializer<AgendaStructureChapterKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<Guid>(0, nameof(Id));
        }
    }
}
