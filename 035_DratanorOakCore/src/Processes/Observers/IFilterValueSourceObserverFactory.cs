/*
 * Creates an observable stream of value sources for one filter key.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Processes.Observers;

public interface IFilterValueSourceObserverFactory
{
    IObservable<ValueSource> Create(FilterKey filterKey);
}
