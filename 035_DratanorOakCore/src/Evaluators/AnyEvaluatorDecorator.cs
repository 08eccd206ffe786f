/*
 * Combines several command evaluators into one whose CanExecute is true while the latest value of
 * at least one source evaluator is true.
 */
using System;
using System.Linq;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Evaluators
{
    public sealed class AnyEvaluatorDecorator : ICommandEvaluator
    {
        private readonly ICommandEvaluator[] _evaluators;

        public AnyEvaluatorDecorator(params ICommandEvaluator[] evaluators)
        {
            _evaluators = evaluators;
        }

        /// <summary>
        /// Each read builds a fresh combined stream. It emits only after every source has produced
        /// a value, then suppresses repeated results.
        /// </summary>
        public IObservable<bool> CanExecute => _evaluators
                                                .Select(x => x.CanExecute)
                                                .CombineLatest(x => x.AsEnumerable())
                                                .Select(x => x.Any(y => y))
                                                .DistinctUntilChanged();

        public ICommandEvaluator[] Evaluators => _evaluators;
    }
}
