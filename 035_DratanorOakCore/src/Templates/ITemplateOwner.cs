/*
 * Template owner with an id, crates, and expansion and collection-creation flags; WithCrates
 * returns an owner carrying the given crates.
 */
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Templates;

public interface ITemplateOwner
{
    bool CanCreateCollection { get; }
	FunctionalList<ITemplateSourceCrate> Crates { get; }
	string Id { get; }
	bool IsExpanded { get; }
	ITemplateOwner WithCrates(FunctionalList<ITemplateSourceCrate> crates);
}
