/*
 * A shared evaluator that always permits execution. Each read of CanExecute gives a stream that
 * emits true once and then completes.
 */
using System;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Evaluators
{
    public sealed class CanExecuteEvaluator : ICommandEvaluator
    {
        private CanExecuteEvaluator()
        {
        }

        public static CanExecuteEvaluator Instance { get; } = new CanExecuteEvaluator();

        public IObservable<bool> CanExecute => Observable.Return ( true );
    }
}
