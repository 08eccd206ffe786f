/*
 * Combines several command evaluators into one whose CanExecute is true only while the latest
 * value of every source evaluator is true.
 */
using System;
using System.Linq;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Evaluators
{
    public sealed class AllEvaluatorDecorator : ICommandEvaluator
    {
        private readonly IObservable<bool> _canExecute;
        private readonly ICommandEvaluator[] _evaluators;

        public AllEvaluatorDecorator(params ICommandEvaluator[] evaluators)
        {
            _evaluators = evaluators;
            // Built once here, so every read of CanExecute returns this same stream. CombineLatest
            // waits for each source's first value, and DistinctUntilChanged drops repeated
            // results.
            _canExecute = _evaluators
                .Select(x => x.CanExecute)
                .CombineLatest(x => x.AsEnumerable())
                .Select(x => x.All(y => y))
                .DistinctUntilChanged();
        }

        public IObservable<bool> CanExecute => _canExecute;

        public ICommandEvaluator[] Evaluators => _evaluators;
    }
}
