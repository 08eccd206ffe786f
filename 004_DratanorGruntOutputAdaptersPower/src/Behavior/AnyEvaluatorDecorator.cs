/*
 * Combines several command evaluators into one that can execute when at least one inner evaluator
 * can. The constructor subscribes weakly to each inner evaluator's change event and then sets the
 * starting state. Every inner change re-runs the check over all evaluators and raises this
 * decorator's own event only when the combined result flips.
 */
using Dratanor.Events;
using Dratanor.Oak.Core.Behavior;
using System;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    /// <summary>
    /// Possible IEvaluator decorator that evalutes true if any of the inner evaluators
    /// are evaluated as positive.
    /// </summary>
    public class AnyEvaluatorDecorator : ICommandEvaluator
    {
        private readonly ICommandEvaluator[] _evaluators;

        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;

        /// <summary>
        /// Cached combined result. It starts false, so an empty evaluator array never raises the
        /// event and CanExecute stays false.
        /// </summary>
        private bool _canExecute;
        private EventListener _listener;

        public AnyEvaluatorDecorator(params ICommandEvaluator[] evaluators)
        {
            _evaluators = evaluators ?? throw new ArgumentNullException(nameof(evaluators));

            foreach (ICommandEvaluator evalutor in evaluators)
                _listener.SubscribeWeak(evalutor.CanExecuteChanged, OnCanExecuteChanged);

            CheckCanExecute();
        }

        public ICommandEvaluator[] Evaluators => _evaluators;

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private bool CheckCanExecuteCore()
        {
            return _evaluators.Any(x => x.CanExecute());
        }

        private void CheckCanExecute()
        {
            // A bool that differs can only be inverted. For example, inner results false and true
            // against a cached false flip the cache to true and raise the event once.
            if (CheckCanExecuteCore() != _canExecute)
            {
                _canExecute = !_canExecute;
                _canExecuteChanged.Raise(this, EventArgs.Empty);
            }
        }

        private void OnCanExecuteChanged(ICommandEvaluator sender, EventArgs args)
        {
            CheckCanExecute();
        }

        public bool CanExecute()
        {
            return _canExecute;
        }
    }
}
