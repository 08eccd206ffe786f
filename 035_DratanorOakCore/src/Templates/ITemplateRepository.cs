/*
 * Holds template owners and their crates. CurrentOwners gives the present list and Owners an
 * observable of owner lists. Owners and crates can be added or updated and removed, crates renamed
 * asynchronously by key, and crates resolved by key or by template pointer.
 */
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Templates;

public interface ITemplateRepository
{
    FunctionalList<ITemplateOwner> CurrentOwners { get; }
    IObservable<FunctionalList<ITemplateOwner>> Owners { get; }
    void AddOrUpdate(ITemplateOwner templateOwner);
    void AddOrUpdate(ITemplateSourceCrate source);
    FunctionalList<ITemplateOwner> GetAllOwners();
    void Remove(ICrateKey key);
    void Remove(ITemplateOwner templateOwner);
    Task Rename(ICrateKey key, string displayName);
    ITemplateSourceCrate ResolveCrate(ICrateKey crateKey);
    ITemplateSourceCrate ResolveCrate(ITemplatePointer templatePointer);
}
