/*
 * Describes a cloud owner of template crates as an immutable record. A nested serializer persists
 * its five positional values and the IsExpanded flag, each under its own index from 0 to 5.
 */
using Dratanor.Foundation;
using Dratanor.Serialization.Composites;
using Grunt.Api.Models;

namespace Dratanor.Oak.Core.Templates;

public sealed record CloudTemplateOwner(
    string Id,
    string Name,
    bool CanCreateCollection,
    OwnerType OwnerType,
    FunctionalList<ITemplateSourceCrate> Crates
) : ITemplateOwner
{

    /// <summary>
    /// Returns a copy that holds the given crates. The with expression carries over every other
    /// value, IsExpanded included.
    /// </summary>
    public ITemplateOwner WithCrates(FunctionalList<ITemplateSourceCrate> crates)
    {
        return this with { Crates = crates };
    }

    public bool IsExpanded { get; init; }


    public sealed class Serializer : CompositeSerializer<CloudTemplateOwner>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember(0, nameof(Id));
            RegisterMember(1, nameof(Name));
            RegisterMember(2, nameof(CanCreateCollection));
            RegisterMember(3, nameof(OwnerType));
            RegisterMember(4, nameof(Crates));
            RegisterMember(5, nameof(IsExpanded));
        }
    }
}
