/*
 * Represents a template owner known only by its id and crates, reporting itself expanded and
 * unable to create collections; its serializer stores id and crates under indices 0 and 1.
 */
namespace Dratanor.Oak.Core.Templates;

using Dratanor.Foundation;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

public sealed record UnknownTemplateOwner(String Id, FunctionalList<ITemplateSourceCrate> Crates) : ITemplateOwner
{
    public Boolean CanCreateCollection => false;
    public Boolean IsExpanded => true;
    /// <summary>
    /// Returns a new record with the same id instead of changing this one.
    /// </summary>
    public ITemplateOwner WithCrates(FunctionalList<ITemplateSourceCrate> crates) => new UnknownTemplateOwner(Id, crates);

    public sealed class Serializer : CompositeSerializer<UnknownTemplateOwner>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<String>(0, nameof(Id));
            RegisterMember<FunctionalList<ITemplateSourceCrate>>(1, nameof(Crates));
        }
    }
}
