/*
 * Enables commands only while the global source is not read-only: each read-only flag is inverted,
 * and repeats are dropped so subscribers see only changes.
 */
using System.Reactive.Linq;
using Dratanor.Oak.Core.Services;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class GlobalReadOnlyEvaluator(IGlobalReadOnlySource globalReadOnlySource) : ICommandEvaluator
{
    private readonly IGlobalReadOnlySource _globalReadOnlySource = globalReadOnlySource;
    public IObservable<bool> CanExecute => _globalReadOnlySource.IsReadOnlyObservable
        .Select(x => !x)
        .DistinctUntilChanged();
}
