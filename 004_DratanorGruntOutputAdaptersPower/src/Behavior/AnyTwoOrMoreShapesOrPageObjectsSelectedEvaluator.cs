/*
 * Reports whether two or more items are selected in total, counting shapes and page objects
 * together. Both quantifiers are subscribed weakly for quantity changes. A change from either one
 * re-reads both current quantities, sums them and compares the sum to the threshold. The change
 * event fires only when the cached result flips, and CanExecute returns that cached flag without
 * recomputing it.
 */
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core.Behavior;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class AnyTwoOrMoreShapesOrPageObjectsSelectedEvaluator : ICommandEvaluator
    {
        private readonly SelectedPageObjectsQuantifier _selectedPageObjectsQuantifier;
        private readonly SelectedShapesQuantifier _selectedShapesQuantifier;

        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;

        private bool _canExecute;
        private EventListener _listener;

        public AnyTwoOrMoreShapesOrPageObjectsSelectedEvaluator(SelectedShapesQuantifier selectedShapesQuantifier,
            SelectedPageObjectsQuantifier selectedPageObjectsQuantifier)
        {
            _selectedShapesQuantifier = selectedShapesQuantifier ??
                                        throw new ArgumentNullException(nameof(selectedShapesQuantifier));
            _selectedPageObjectsQuantifier = selectedPageObjectsQuantifier ??
                                             throw new ArgumentNullException(nameof(selectedPageObjectsQuantifier));

            _listener.SubscribeWeak(_selectedShapesQuantifier.QuantityChanged, OnShapesQuantityChanged);
            _listener.SubscribeWeak(_selectedPageObjectsQuantifier.QuantityChanged, OnPageObjectsQuantityChanged);

            // Sets the starting state from the current selection. Later changes are compared
            // against this cached value.
            CheckCanExecute();
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private bool CheckCanExecuteCore(int quantity)
        {
            return quantity >= 2;
        }

        private void CheckCanExecute()
        {
            // The event payloads are ignored and both quantifiers are read directly. For example,
            // 1 shape and 1 page object give 2, which passes, while 1 and 0 give 1, which fails.
            var quantity = _selectedShapesQuantifier.Quantity + _selectedPageObjectsQuantifier.Quantity;
            if (CheckCanExecuteCore(quantity) != _canExecute)
            {
                // Inverting is enough because a mismatch between two bools means the opposite
                // value. The event is raised only on this transition, so repeated quantity changes
                // within the same range stay silent.
                _canExecute = !_canExecute;
                _canExecuteChanged.Raise(this, EventArgs.Empty);
            }
        }

        private void OnPageObjectsQuantityChanged(SelectedPageObjectsQuantifier sender, DataEventArgs<int> args)
        {
            CheckCanExecute();
        }

        private void OnShapesQuantityChanged(SelectedShapesQuantifier sender, DataEventArgs<int> args)
        {
            CheckCanExecute();
        }

        public bool CanExecute()
        {
            return _canExecute;
        }
    }
}
