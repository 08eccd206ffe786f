/*
 * Produces an observable, sorted list of loaded templates, narrowed by whichever filters the
 * caller selects. The constructor turns the filter service's search term, navigation and
 * type-filter streams into streams of predicates, using the three function objects. Templates
 * chains CombineLatest onto the loaded-templates stream for each selected flag. A new list is
 * therefore emitted whenever the templates or any selected filter change, but only after every
 * selected stream has produced at least one value. With no flags set, the loaded templates pass
 * through unfiltered and are only sorted.
 */
using System.Reactive.Concurrency;
using System.Reactive.Linq;

using Dratanor.Foundation;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.Templates;

public sealed class FilteredTemplateSourceService : IFilteredTemplateSourceService
{
    public FilteredTemplateSourceService(ITemplateLoader templateLoader, ITemplateFilterService filterService, IScheduler scheduler)
    {
        _templateLoader = templateLoader;
        // Field initializers run before this constructor body, so the three function objects below
        // already exist here. Only the last term typed within a 100 ms quiet period becomes a
        // predicate.
        _searchFilter = filterService.SearchTerm
                                     .Throttle(TimeSpan.FromMilliseconds(100), scheduler) // Select to _recent_ template filter so that we don't block UI
                                     .Select(_searchService.BuildFilter);
        _navigationFilter = filterService.Navigation
                                         .Select(_navigationService.BuildFilter);
        _templateTypeFilter = filterService.TemplateTypeFilter
                                           .Select(_templateFilterService.BuildFilter);
    }

    public IObservable<FunctionalList<ITemplatePointer>> Templates(FilterFunction filterFunction)
    {
        var templates = _templateLoader.AllLoadedTemplates;
        // The flags are tested independently, so any combination of filters stacks, each narrowing
        // the previous result.
        if (filterFunction.HasFlag(FilterFunction.Navigation))
        {
            templates = templates.CombineLatest(_navigationFilter, (templates, filter) => templates.Where(filter));
        }
        if (filterFunction.HasFlag(FilterFunction.Search))
        {
            templates = templates.CombineLatest(_searchFilter, (templates, filter) => templates.Where(filter));
        }
        if (filterFunction.HasFlag(FilterFunction.Type))
        {
            templates = templates.CombineLatest(_templateTypeFilter, (templates, filter) => templates.Where(filter));
        }
        // Sorting uses the default ordering of the pointers themselves.
        return templates.Select(templates => templates.OrderBy(template => template));
    }

    private readonly IObservable<Func<ITemplatePointer, bool>> _navigationFilter;
    private readonly ITemplateNavigationFunction _navigationService = new TemplateNavigationFunction();
    private readonly IObservable<Func<ITemplatePointer, bool>> _searchFilter;
    private readonly ITemplateSearchFunction _searchService = new TemplateSearchFunction();
    private readonly ITemplateLoader _templateLoader;
    private readonly ITemplateFilterFunction _templateFilterService = new TemplateFilterFunction();
    private readonly IObservable<Func<ITemplatePointer, bool>> _templateTypeFilter;
}
