/*
 * Represents the local owner of template crates. Its id is fixed and it can always create
 * collections, so only its crates and expanded flag vary.
 */
using Dratanor.Foundation;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Templates;

public sealed record LocalTemplateOwner(FunctionalList<ITemplateSourceCrate> Crates) : ITemplateOwner
{
    public string Id => "Local";

    public ITemplateOwner WithCrates(FunctionalList<ITemplateSourceCrate> crates)
    {
        return this with { Crates = crates };
    }

    public bool CanCreateCollection => true;
    public bool IsExpanded { get; init; }

    public sealed class Serializer : CompositeSerializer<LocalTemplateOwner>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Id and CanCreateCollection are constants, so only these two members are stored.
            RegisterMember(0, nameof(Crates));
            RegisterMember(1, nameof(IsExpanded));
        }
    }
}
