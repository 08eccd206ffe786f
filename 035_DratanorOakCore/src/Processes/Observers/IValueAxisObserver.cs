/*
 * Observes results for one value axis, selected by its key.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Processes.Observers;

public interface IValueAxisObserver
{
    IObservable<IValueAxisObserverResult> ValueAxisResults(ValueAxisKey valueAxisKey);
}
