/*
 * Enables a command while one or more shapes are selected. It listens to the shapes quantifier and
 * raises CanExecuteChanged only when the answer changes.
 */
using System;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Events;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class OneOrMoreShapesSelectedEvaluator : ICommandEvaluator
    {
        public OneOrMoreShapesSelectedEvaluator(SelectedShapesQuantifier quantifier)
        {
            _quantifier = quantifier ?? throw new ArgumentNullException(nameof(quantifier));
            _listener.SubscribeWeak(_quantifier.QuantityChanged, OnQuantifierChanged);
            // Seeds the answer from the current count; with no shapes selected the default false
            // stands and no event is raised.
            CheckCanExecute(_quantifier.Quantity);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private bool CheckCanExecuteCore(int quantity)
        {
            // Example: 0 shapes gives false, and 1 or 5 gives true.
            return quantity >= 1;
        }

        private void CheckCanExecute(int quantity)
        {
            bool canExecute = CheckCanExecuteCore(quantity);
            if (canExecute != _canExecute)
            {
                // Only reached on a difference, so the toggle lands on the new answer.
                _canExecute = !_canExecute;
                _canExecuteChanged.Raise(this, EventArgs.Empty);
            }
        }

        private void OnQuantifierChanged(SelectedShapesQuantifier sender, DataEventArgs<int> args)
        {
            // The event's value is used directly; the quantifier is not queried again.
            CheckCanExecute(args.Value);
        }

        public bool CanExecute() => _canExecute;

        private readonly SelectedShapesQuantifier _quantifier;
        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        private bool _canExecute;
        private EventListener _listener;
    }
}
