/*
 * Combines several command evaluators into one that can execute only when every inner evaluator
 * can. It listens to each inner CanExecuteChanged, recomputes the conjunction and raises its own
 * event only when the combined result flips. CanExecute returns the cached result.
 */
using System;
using System.Linq;
using Dratanor.Events;

namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    public sealed class AllEvaluatorDecorator : ICommandEvaluator
    {
        private readonly ICommandEvaluator[] _evaluators;

        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        private bool _canExecute;
        private EventListener _listener;

        public AllEvaluatorDecorator(params ICommandEvaluator[] evaluators)
        {
            _evaluators = evaluators;

            foreach (var evaluator in evaluators)
            {
                _listener.SubscribeWeak(evaluator.CanExecuteChanged, OnCanExecuteChanged);
            }

            // Computes the starting value. Because the flag starts false, an all-true set or an
            // empty set flips it to true here and raises, since All over no evaluators is true.
            CheckCanExecute();
        }

        public ICommandEvaluator[] Evaluators => _evaluators;

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private bool CheckCanExecuteCore()
        {
            return _evaluators.All(x => x.CanExecute());
        }

        private void CheckCanExecute()
        {
            if (CheckCanExecuteCore() != _canExecute)
            {
                // Negating is enough because this branch runs only when the fresh result differs
                // from the stored one.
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
