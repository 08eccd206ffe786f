/*
 * Combines several evaluators into one that is enabled only when exactly one of them currently
 * reports CanExecute() true. It re-checks on each child's CanExecuteChanged and raises its own
 * event only when the combined answer flips.
 */
using System;
using System.Linq;
using Dratanor.Events;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class ExactlyOneEvaluatorDecorator : ICommandEvaluator
    {
        public ExactlyOneEvaluatorDecorator(params ICommandEvaluator[] evaluators)
        {
            // The array is kept as passed, and a null element would throw when its
            // CanExecuteChanged is read in the loop below.
            _evaluators = evaluators ?? throw new ArgumentNullException(nameof(evaluators));
            // ReSharper disable once ForCanBeConvertedToForeach
            // ReSharper disable once LoopCanBeConvertedToQuery
            for (int i = 0; i < evaluators.Length; ++i)
            {
                _listener.SubscribeWeak(evaluators[i].CanExecuteChanged, OnCanExecuteChanged);
            }
            // Sets the starting answer after all subscriptions are in place; the event is raised
            // here only when that answer comes out true.
            CheckCanExecute();
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private bool CheckCanExecuteCore()
        {
            // Counts the children's cached answers. true,false,false gives 1 and so true;
            // true,true,false gives 2 and so false; an empty array gives 0 and so false.
            return _evaluators.Count(x => x.CanExecute()) == 1;
        }

        private void CheckCanExecute()
        {
            bool canExecute = CheckCanExecuteCore();
            if (canExecute != _canExecute)
            {
                // This is reached only when the new answer differs, so flipping the field is the
                // same as assigning canExecute.
                _canExecute = !_canExecute;
                _canExecuteChanged.Raise(this, EventArgs.Empty);
            }
        }

        private void OnCanExecuteChanged(ICommandEvaluator sender, EventArgs args)
        {
            CheckCanExecute();
        }

        public bool CanExecute() => _canExecute;

        private readonly ICommandEvaluator[] _evaluators;
        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        private bool _canExecute;
        private EventListener _listener;
    }
}
