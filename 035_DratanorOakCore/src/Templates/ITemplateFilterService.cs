/*
 * Controls which templates are shown and how they are sorted. Void methods change the filter: by
 * collection, owner, type, search, local collections or isolation of one template. The matching Is
 * methods return observables of bool, so callers can follow the filter state over time;
 * IsFilteredOnType alone returns a plain bool.
 */
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Templates;

public interface ITemplateFilterService
{
    void AllCollections();
    void ClearSearch();
    void FilterCollection(FunctionalList<ICrateKey> crateKeys);
    void FilterCollection(ICrateKey crateKey);
    void FilterLocalCollections();
    void FilterOwner(string ownerId);
    /// <summary>
    /// The enable flag turns the given type on or off; TemplateFilterType is a flags enum, so
    /// values can be combined.
    /// </summary>
    void FilterType(TemplateFilterType filterType, bool enable);
    IObservable<bool> IsAllCollectionsFiltered();
    IObservable<bool> IsCollectionExplicitlyFiltered(FunctionalList<ICrateKey> crateKeys);
    IObservable<bool> IsCollectionExplicitlyFiltered(ICrateKey crateKey);
    bool IsFilteredOnType(TemplateFilterType filterType);
    void Isolate(ITemplate isolatedTemplate);
    IObservable<bool> IsOnlyLocalTemplatesFiltered();
    IObservable<bool> IsOwnerExplicitlyFiltered(string ownerId);
    IObservable<bool> IsTemplateIsolated();
    void Refresh();
    IObservable<TemplateSortingFunction> SelectedSortingFunction();
    void SetSorting(TemplateSortingFunction sortingFunction);
}
