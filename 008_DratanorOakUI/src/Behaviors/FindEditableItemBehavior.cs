/*
 * Watches the selection manager and exposes the single selected node of type TSelection as a view
 * model in EditableItem. On each selection change, the handler reads all current selections of
 * that type. Exactly one selection is mapped through the supplied function, and zero or several
 * selections set the item to null. Changes to EditableItem are raised through the property
 * observable service, which is built over the same event source that the PropertyChanged getter
 * returns.
 */
namespace Dratanor.Oak.UI.Behaviors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Dratanor.Events;
    using Dratanor.Library.MVVM;
    using Dratanor.Oak.UI.ViewModels;
    using Dratanor.SelectionSystem;

    public sealed class FindEditableItemBehavior<TSelection, TOutput> : IEditableItemLocator<TOutput>, IPropertyObservable where TSelection : class, ISelectionNode where TOutput : class, IViewModel
    {
        private readonly Func<TSelection, TOutput> _mapToViewModel;
        private readonly PropertyObservableService _pos;
        private readonly ISelectionManager _selectionManager;

        private TOutput            _editableItem;
        private EventListener      _listener;
        private EventSource<object, PropertyObservableEventArgs> _propertyChanged;

        public FindEditableItemBehavior(ISelectionManager selectionManager, Func<TSelection, TOutput> mapToViewModel)
        {
            if (selectionManager == null)
            {
                throw new ArgumentNullException("selectionManager");
            }
            if (mapToViewModel == null)
            {
                throw new ArgumentNullException("mapToViewModel");
            }

            _mapToViewModel   = mapToViewModel;

            _pos = new PropertyObservableService(this, _propertyChanged.GetSource());

            _selectionManager = selectionManager;
            // EditableItem stays null until the first SelectionChanged fires, because the
            // constructor never reads the selection that is current when it runs.
            _listener.SubscribeWeak<ISelectionManager, EventArgs>(selectionManager.SelectionChanged, 
                                SelectionManagerOnSelectionChanged);
        }

        public TOutput EditableItem
        {
            get { return _editableItem; }
            // SetBackingField gets the property name, so PropertyChanged listeners are notified
            // under "EditableItem" when the value is set.
            private set { _pos.SetBackingField<TOutput>(ref _editableItem, value, "EditableItem"); }
        }

        public IEvent<object, PropertyObservableEventArgs> PropertyChanged
        {
            get { return _propertyChanged.Get(); }
        }

        private void SelectionManagerOnSelectionChanged(ISelectionManager sender, EventArgs args)
        {
            // ToList runs the query once, so the count check and the indexing see the same set.
            // For example, two selected TSelection nodes give Count 2 and fall through to null.
            List<TSelection> selections = _selectionManager.Get<TSelection>().ToList();
            if (selections.Count == 1)
            {
                TSelection selection = selections[0];
                EditableItem = _mapToViewModel(selection);
                return;
            }

            EditableItem = null;
        }
    }
}
