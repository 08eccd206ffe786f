/*
 * Enables a command when the selection holds exactly one item, counting shapes and page objects
 * together. It listens to both quantifiers and re-checks their sum on either event, raising
 * CanExecuteChanged only when the combined answer flips.
 */
using System;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Events;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class OneShapeOrPageObjectSelectedEvaluator : ICommandEvaluator
    {
        public OneShapeOrPageObjectSelectedEvaluator(SelectedShapesQuantifier selectedShapesQuantifier,
            SelectedPageObjectsQuantifier selectedPageObjectsQuantifier)
        {
            _selectedShapesQuantifier = selectedShapesQuantifier ??
                                        throw new ArgumentNullException(nameof(selectedShapesQuantifier));
            _selectedPageObjectsQuantifier = selectedPageObjectsQuantifier ??
                                             throw new ArgumentNullException(nameof(selectedPageObjectsQuantifier));
            _listener.SubscribeWeak(_selectedShapesQuantifier.QuantityChanged, OnShapesQuantityChanged);
            _listener.SubscribeWeak(_selectedPageObjectsQuantifier.QuantityChanged, OnPageObjectsQuantityChanged);
            // Computes the starting answer from both current counts once both subscriptions exist.
            CheckCanExecute();
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private bool CheckCanExecuteCore(int quantity)
        {
            // The test is applied to the sum of both counts, not to each count separately.
            return quantity == 1;
        }

        private void CheckCanExecute()
        {
            // Both counts are re-read from the quantifiers. One shape and no page objects gives 1
            // and enables; one of each gives 2 and disables; nothing selected gives 0 and
            // disables.
            int quantity = (_selectedShapesQuantifier.Quantity + _selectedPageObjectsQuantifier.Quantity);
            if (CheckCanExecuteCore(quantity) != _canExecute)
            {
                // Reached only when the answer differs, so flipping equals storing the new result.
                _canExecute = !_canExecute;
                _canExecuteChanged.Raise(this, EventArgs.Empty);
            }
        }

        private void OnPageObjectsQuantityChanged(SelectedPageObjectsQuantifier sender, DataEventArgs<int> args)
        {
            // The event's own value is ignored because the shapes count is needed too.
            CheckCanExecute();
        }

        private void OnShapesQuantityChanged(SelectedShapesQuantifier sender, DataEventArgs<int> args)
        {
            // Likewise ignores the event value, since the page-object count enters the sum.
            CheckCanExecute();
        }

        public bool CanExecute() => _canExecute;

        private readonly SelectedPageObjectsQuantifier _selectedPageObjectsQuantifier;
        private readonly SelectedShapesQuantifier _selectedShapesQuantifier;

        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        private bool _canExecute;
        private EventListener _listener;
    }
}
