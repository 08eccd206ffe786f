/*
 * Holds the current search term, navigation filter and template-type filter as behavior subjects.
 * Because of this, a new subscriber gets the current value immediately, which lets downstream
 * CombineLatest pipelines start. The initial state is an empty search, all sources, and both
 * template kinds enabled. Updates derive the next value from the subject's current value before
 * emitting it.
 */
using System.Reactive.Subjects;

namespace Dratanor.Oak.Core.Templates;

public sealed class TemplateFilterService : ITemplateSearchService, ITemplateNavigationService, ITemplateTypeFilterService, IDisposable
{
    public TemplateFilterService()
    {
        _navigationFilter = new BehaviorSubject<ITemplateNavigationFilter>(TemplateNavigationFilter.Empty);
        _searchTerm = new BehaviorSubject<string>("");
        _templateTypeFilter = new BehaviorSubject<TemplateTypeFilter>(new TemplateTypeFilter(PageTemplates: true, Grunts: true));
    }

    public string CurrentSearchTerm => _searchTerm.Value;
    public IObservable<ITemplateNavigationFilter> Navigation => _navigationFilter;
    public IObservable<string> SearchTerm => _searchTerm;
    public IObservable<TemplateTypeFilter> TemplateTypeFilter => _templateTypeFilter;

    public void ClearSearch()
    {
        Search("");
    }

    public void Dispose()
    {
        _navigationFilter.Dispose();
        _searchTerm.Dispose();
    }

    public void Search(string searchTerm)
    {
        // Uses ordinal comparison. Setting the same term again emits nothing, so downstream
        // filters are not rebuilt.
        if (string.Equals(_searchTerm.Value, searchTerm))
        {
            return;
        }
        _searchTerm.OnNext(searchTerm);
    }

    public void UpdateNavigationFilter(ITemplateFilterAdjustment adjustment)
    {
        // The filter decides how to apply the adjustment; adjustment types it does not recognize
        // leave it unchanged.
        var filter = _navigationFilter.Value.WithAdjustment(adjustment);
        _navigationFilter.OnNext(filter);
    }

    public void UpdateTemplateTypeFilters(TemplateTypeFilterChange templateTypeFilterChange)
    {
        // Applies a partial change, where null fields keep their current value. For example,
        // (true, true) with change (false, null) gives (false, true). A value is emitted even when
        // nothing changed.
        var filter = _templateTypeFilter.Value;
        if (templateTypeFilterChange.PageTemplates.HasValue)
        {
            filter = filter with { PageTemplates = templateTypeFilterChange.PageTemplates.Value };
        }
        if (templateTypeFilterChange.Grunts.HasValue)
        {
            filter = filter with { Grunts = templateTypeFilterChange.Grunts.Value };
        }
        _templateTypeFilter.OnNext(filter);
    }

    private readonly BehaviorSubject<ITemplateNavigationFilter> _navigationFilter;
    private readonly BehaviorSubject<string> _searchTerm;
    private readonly BehaviorSubject<TemplateTypeFilter> _templateTypeFilter;
}
