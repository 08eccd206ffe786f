/*
 * Counts the shapes in a document window's selection and raises QuantityChanged when the count
 * changes. A single-shape selection counts 1, a multiple-shape selection counts its Shapes length,
 * and any other selection counts 0. The constructor reads the initial count without raising the
 * event.
 */
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class SelectedShapesQuantifier
    {
        private readonly IDocumentWindow _documentWindow;
        private EventListener _listener;
        private EventSource<SelectedShapesQuantifier, DataEventArgs<int>> _quantityChanged;
        private int _quantity;

        public SelectedShapesQuantifier(IDocumentWindow documentWindow)
        {
            _documentWindow = documentWindow;
            _listener.SubscribeWeak<IDocumentWindow, DataEventArgs<ISelection>>(documentWindow.SelectionChanged,
                OnSelectionChanged);

            _quantity = CheckQuantity(documentWindow.Selection);
        }

        public int Quantity => _quantity;

        public IEvent<SelectedShapesQuantifier, DataEventArgs<int>> QuantityChanged => _quantityChanged.Get();

        private int CheckQuantity(ISelection selection)
        {
            if (selection is ISingleShapeSelection) return 1;
            return selection is IMultipleShapesSelection multiSelection ? multiSelection.Shapes.Length : 0;
        }

        private void OnSelectionChanged(IDocumentWindow sender, DataEventArgs<ISelection> args)
        {
            var quantity = CheckQuantity(args.Value);
            // For example, going from 4 selected shapes to a slide selection gives 0, which
            // differs from 4, so the event fires with 0. Going from 4 shapes to 4 other shapes
            // fires nothing.
            if (quantity != _quantity)
            {
                _quantity = quantity;
                _quantityChanged.Raise(this, new DataEventArgs<int>(_quantity));
            }
        }
    }
}
