/*
 * Turns the stream of filters for one key into a stream of their value sources, dropping null
 * filters and filters that are not value-mapped.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Processes.Observers;

public sealed class FilterValueSourceObserverFactory : IFilterValueSourceObserverFactory
{
    private readonly IResultInspector _resultInspector;

    public FilterValueSourceObserverFactory(IResultInspector resultInspector)
    {
        _resultInspector = resultInspector;
    }

    public IObservable<ValueSource> Create(FilterKey filterKey)
    {
        // Each emitted filter yields at most one ValueSource, and filters of other kinds emit
        // nothing.
        return _resultInspector
            .ObserveFilter(filterKey)
            .ExceptNulls() //We just exclude null filters
            .OfType<IValueMappedFilter>()
            .Select(x => x.ValueSource);
    }
}
