/*
 * Enables a command while at least one page object is selected. It follows the quantifier's
 * QuantityChanged event and raises CanExecuteChanged only when the answer flips.
 */
using System;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Events;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class OneOrMorePageObjectsSelectedEvaluator : ICommandEvaluator
    {
        public OneOrMorePageObjectsSelectedEvaluator(SelectedPageObjectsQuantifier quantifier)
        {
            _quantifier = quantifier ?? throw new ArgumentNullException(nameof(quantifier));
            _listener.SubscribeWeak(_quantifier.QuantityChanged, OnQuantityChanged);
            // Takes the current count so the answer is right before any change event. A count of 0
            // leaves the default false and raises nothing.
            CheckCanExecute(_quantifier.Quantity);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private bool CheckCanExecuteCore(int quantity)
        {
            // Example: a count of 0 gives false, and 1 or 3 gives true.
            return quantity >= 1;
        }

        private void CheckCanExecute(int quantity)
        {
            bool canExecute = CheckCanExecuteCore(quantity);
            if (canExecute != _canExecute)
            {
                // Reached only when the answer differs, so flipping the field equals storing
                // canExecute.
                _canExecute = !_canExecute;
                _canExecuteChanged.Raise(this, EventArgs.Empty);
            }
        }

        private void OnQuantityChanged(SelectedPageObjectsQuantifier sender, DataEventArgs<int> args)
        {
            // Uses the count carried by the event rather than re-reading the quantifier.
            CheckCanExecute(args.Value);
        }

        public bool CanExecute() => _canExecute;

        private readonly SelectedPageObjectsQuantifier _quantifier;
        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        private bool _canExecute;
        private EventListener _listener;
    }
}
