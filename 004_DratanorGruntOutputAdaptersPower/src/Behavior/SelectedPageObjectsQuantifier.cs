/*
 * Tracks how many page objects the selection pipeline has selected and raises QuantityChanged only
 * when that count differs from the stored one; Dispose stops further updates.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class SelectedPageObjectsQuantifier : IDisposable
    {
        private readonly IDisposable _subscription;
        private EventSource<SelectedPageObjectsQuantifier, DataEventArgs<int>> _quantityChanged;
        private int _quantity;

        public SelectedPageObjectsQuantifier(ISelectionPipeline selectionPipeline)
        {
            // StartWith feeds the pipeline's current LastResult first, so the count is taken from
            // the existing selection right away. With 3 objects already selected, that first value
            // moves _quantity from 0 to 3 and raises the event.
            _subscription =
                selectionPipeline
                    .StartWith(selectionPipeline.LastResult)
                    .Select(x => x.PageObjectSelections.Length)
                    .Subscribe(OnSelectionChanged);
        }

        public int Quantity => _quantity;

        public IEvent<SelectedPageObjectsQuantifier, DataEventArgs<int>> QuantityChanged => _quantityChanged.Get();

        private void OnSelectionChanged(int quantity)
        {
            if (quantity != _quantity)
            {
                _quantity = quantity;
                _quantityChanged.Raise(this, new DataEventArgs<int>(_quantity));
            }
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
