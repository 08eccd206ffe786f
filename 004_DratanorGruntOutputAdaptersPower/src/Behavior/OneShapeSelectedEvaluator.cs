/*
 * Enables a command only while exactly one shape is selected, following the shapes quantifier and
 * raising CanExecuteChanged only when the answer flips.
 */
using System;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Events;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class OneShapeSelectedEvaluator : ICommandEvaluator
    {
        public OneShapeSelectedEvaluator(SelectedShapesQuantifier quantifier)
        {
            _quantifier = quantifier ?? throw new ArgumentNullException(nameof(quantifier));
            _listener.SubscribeWeak(_quantifier.QuantityChanged, OnQuantifierChanged);
            // Uses the current count so the answer is right at construction; a count other than 1
            // leaves the default false.
            CheckCanExecute(_quantifier.Quantity);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private bool CheckCanExecuteCore(int quantity)
        {
            // Example: 1 gives true, while 0 and 3 give false.
            return quantity == 1;
        }

        private void CheckCanExecute(int quantity)
        {
            if (CheckCanExecuteCore(quantity) != _canExecute)
            {
                // Only reached on a difference, so toggling yields the new answer.
                _canExecute = !_canExecute;
                _canExecuteChanged.Raise(this, EventArgs.Empty);
            }
        }

        private void OnQuantifierChanged(SelectedShapesQuantifier sender, DataEventArgs<int> args)
        {
            // Takes the count carried by the event.
            CheckCanExecute(args.Value);
        }

        public bool CanExecute() => _canExecute;

        private readonly SelectedShapesQuantifier _quantifier;
        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        private bool _canExecute;
        private EventListener _listener;
    }
}
