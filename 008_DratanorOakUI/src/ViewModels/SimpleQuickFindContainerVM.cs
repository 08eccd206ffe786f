/*
 * Wraps each entry once and filters those wrappers by keyword score as the search text changes,
 * keeping the first match selected. Selection and hover are reported to the subclass through
 * abstract hooks. Executing an entry calls OnExecuted and then Close, which calls OnClose and
 * raises RequestClose for whoever shows the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Dratanor.Events;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.UI.Interfaces;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// A searchable list of quick-find entries under a title. Typing narrows the list to the
    /// entries whose keywords match, best match first; choosing an entry hands it to the subclass
    /// and then closes the list unless it is to stay open.
    /// </summary>
    public abstract class SimpleQuickFindContainerVM : ViewModelBase, IViewable, ICloseRequester
    {
        /// <summary>
        /// The wrappers are built once, so each entry keeps the same wrapper and flag across
        /// filters.
        /// </summary>
        private readonly ImmutableArray<QuickFindItemVM> _allItems;
        private readonly bool _stayOpenAfterExecute;
        private EventSource<ICloseRequester, EventArgs> _requestClose;
        private string _filter = string.Empty;
        private QuickFindItemVM _selectedItem;

        protected SimpleQuickFindContainerVM(IEnumerable<IQuickFindItem> items, IUIManager uiManager, string title, bool stayOpenAfterExecute)
        {
            if (items == null) throw new ArgumentNullException(nameof(items));
            UIManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
            Title = title;
            _stayOpenAfterExecute = stayOpenAfterExecute;
            // Items starts with every entry in its given order and nothing selected.
            _allItems = items.Select(x => new QuickFindItemVM(x)).ToImmutableArray();
            Items = new ObservableCollection<QuickFindItemVM>(_allItems);

            ExecuteCommand = new RelayCommand<QuickFindItemVM>(Execute);
            // The hover commands ignore a null parameter.
            MouseEnterCommand = new RelayCommand<QuickFindItemVM>(x => { if (x != null) OnMouseEnter(x.Item); });
            MouseLeaveCommand = new RelayCommand<QuickFindItemVM>(x => { if (x != null) OnMouseLeave(x.Item); });
            CloseCommand = new RelayCommand(Close);
        }

        public ICommand CloseCommand { get; }

        public ICommand ExecuteCommand { get; }

        /// <summary>
        /// The search text; the list shows only the entries that match it.
        /// </summary>
        public string Filter
        {
            get => _filter;
            set
            {
                // Null is treated as empty text. The list is rebuilt only when
                // SetAndNotifyPropertyChanged reports that the text actually changed.
                if (!SetAndNotifyPropertyChanged(ref _filter, value ?? string.Empty)) return;
                UpdateItems();
            }
        }

        public ObservableCollection<QuickFindItemVM> Items { get; }

        public ICommand MouseEnterCommand { get; }

        public ICommand MouseLeaveCommand { get; }

        public IEvent<ICloseRequester, EventArgs> RequestClose => _requestClose.Get();

        public QuickFindItemVM SelectedItem
        {
            get => _selectedItem;
            set
            {
                var old = _selectedItem;
                if (!SetAndNotifyPropertyChanged(ref _selectedItem, value)) return;
                // The old entry is cleared before the new one is flagged, so the previous entry no
                // longer shows as selected. Setting null only clears and tells the subclass
                // nothing.
                if (old != null) old.IsSelected = false;
                if (value == null) return;
                value.IsSelected = true;
                OnSelected(value.Item);
            }
        }

        public string Title { get; }

        protected IUIManager UIManager { get; }

        /// <summary>
        /// Ends the list; the subclass is told first.
        /// </summary>
        public void Close()
        {
            OnClose();
            _requestClose.Raise(this, EventArgs.Empty);
        }

        protected virtual void OnClose()
        {
        }

        protected abstract void OnExecuted(IQuickFindItem item);

        protected abstract void OnMouseEnter(IQuickFindItem item);

        protected abstract void OnMouseLeave(IQuickFindItem value);

        protected abstract void OnSelected(IQuickFindItem item);

        private void Execute(QuickFindItemVM item)
        {
            // When the command is invoked without an entry, it acts on the current selection; with
            // neither, it does nothing.
            item ??= SelectedItem;
            if (item == null) return;
            OnExecuted(item.Item);
            if (!_stayOpenAfterExecute)
                Close();
        }

        private void UpdateItems()
        {
            // Matching ignores case and surrounding spaces, and blank text restores the full list
            // in its original order.
            var filter = _filter.Trim().ToLowerInvariant();
            // Entries scoring 0 or less are dropped, and the rest are ordered highest first. The
            // sort is stable, so ties keep their original order. For scores 3, 0 and 5, the list
            // becomes the 5 entry, then the 3 entry.
            var matches = filter.Length == 0
                ? _allItems
                : _allItems.Select(x => (item: x, distance: x.Item.Keywords.GetDistance(filter)))
                    .Where(x => x.distance > 0)
                    .OrderByDescending(x => x.distance)
                    .Select(x => x.item)
                    .ToImmutableArray();

            Items.Clear();
            foreach (var item in matches)
                Items.Add(item);
            // Selecting the first match calls OnSelected for it, unless it was already selected;
            // with no match, the selection is cleared.
            SelectedItem = Items.FirstOrDefault();
        }
    }
}
