/*
 * Reports whether exactly two items are selected in total, counting shapes and page objects
 * together. Both quantifiers are subscribed weakly, and a quantity change from either one re-reads
 * both counts and sums them. The result is cached, and the change event is raised only when that
 * cached value flips. CanExecute returns the cache.
 */
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core.Behavior;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class AnyTwoShapesOrPageObjectsSelectedEvaluator : ICommandEvaluator
    {
        private readonly SelectedPageObjectsQuantifier _selectedPageObjectsQuantifier;
        private readonly SelectedShapesQuantifier _selectedShapesQuantifier;

        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;

        private bool _canExecute;
        private EventListener _listener;

        public AnyTwoShapesOrPageObjectsSelectedEvaluator(SelectedShapesQuantifier selectedShapesQuantifier,
            SelectedPageObjectsQuantifier selectedPageObjectsQuantifier)
        {
            _selectedShapesQuantifier = selectedShapesQuantifier ??
                                        throw new ArgumentNullException(nameof(selectedShapesQuantifier));
            _selectedPageObjectsQuantifier = selectedPageObjectsQuantifier ??
                                             throw new ArgumentNullException(nameof(selectedPageObjectsQuantifier));

            _listener.SubscribeWeak(_selectedShapesQuantifier.QuantityChanged, OnShapesQuantityChanged);
            _listener.SubscribeWeak(_selectedPageObjectsQuantifier.QuantityChanged, OnPageObjectsQuantityChanged);

            // Computes the starting state after the subscriptions exist, so the cache matches the
            // selection at construction time.
            CheckCanExecute();
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private bool CheckCanExecuteCore(int quantity)
        {
            // This is an exact match. 2 shapes and 0 page objects pass, but 2 and 1 give 3 and
            // fail, even though the two-or-more evaluator would accept 3.
            return quantity == 2;
        }

        private void CheckCanExecute()
        {
            var quantity = _selectedShapesQuantifier.Quantity + _selectedPageObjectsQuantifier.Quantity;
            // Both counts are read fresh on every notification, whichever quantifier sent it. A
            // change that keeps the sum on the same side of the test raises nothing.
            if (CheckCanExecuteCore(quantity) != _canExecute)
            {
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
