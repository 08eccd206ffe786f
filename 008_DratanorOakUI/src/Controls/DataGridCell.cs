using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// Represent a DataGridCell.
    /// </summary>
    public sealed class DataGridCell : Border
    {
        /// <summary>
        /// Identifies the <see cref="IsEditing"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register("IsEditing", typeof(bool), typeof(DataGridCell), new FrameworkPropertyMetadata(false, OnIsEditingChanged));

        /// <summary>
        /// The key stays private so only this class can set IsReadOnly; outside code sees the
        /// public IsReadOnlyProperty below.
        /// </summary>
        private static readonly DependencyPropertyKey IsReadOnlyPropertyKey =
            DependencyProperty.RegisterReadOnly("IsReadOnly", typeof(bool), typeof(DataGridCell), new FrameworkPropertyMetadata(false, OnNotifyIsReadOnlyChanged, OnCoerceIsReadOnly));

        /// <summary>
        /// Identifies the <see cref="IsReadOnly"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty = IsReadOnlyPropertyKey.DependencyProperty;

        /// <summary>
        /// Identifies the <see cref="IsSelected"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(DataGridCell), new FrameworkPropertyMetadata(false, OnIsSelectedChanged));

        /// <summary>
        /// Selected event
        /// </summary>
        public static readonly RoutedEvent SelectedEvent =
            EventManager.RegisterRoutedEvent("Selected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DataGridCell));

        /// <summary>
        /// Unselected event
        /// </summary>
        public static readonly RoutedEvent UnselectedEvent =
            EventManager.RegisterRoutedEvent("Unselected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DataGridCell));

        /// <summary>
        /// Created once per cell and kept for the cell's lifetime, so the same group survives reuse
        /// through PrepareCell.
        /// </summary>
        private readonly BindingGroup _bindingGroup;
        private DataGridCellInfo _info;
        /// <summary>
        /// Null until PrepareCell runs and again after ClearCell; every use below checks for null
        /// first.
        /// </summary>
        private DataGrid _owner;

        /// <summary>
        /// Ignore IsSelected property changed callback when syncing IsSelected with owner.SelectedCells
        /// </summary>
        private bool _syncingIsSelected;

        /// <summary>
        /// Class-level setup runs once for the type, before any instance exists.
        /// </summary>
        static DataGridCell()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DataGridCell), new FrameworkPropertyMetadata(typeof(DataGridCell)));
            // Style changes are forwarded through NotifyPropertyChanged; the coerce callback
            // returns the base value unchanged.
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(DataGridCell),
                new FrameworkPropertyMetadata(null, OnNotifyPropertyChanged, OnCoerceStyle));
            // Local tab navigation keeps Tab cycling among the cell's own children instead of
            // leaving the cell.
            KeyboardNavigation.TabNavigationProperty.OverrideMetadata(typeof(DataGridCell),
                new FrameworkPropertyMetadata(KeyboardNavigationMode.Local));
            SnapsToDevicePixelsProperty.OverrideMetadata(typeof(DataGridCell),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsArrange));
            // Cells must take focus so that OnAnyGotFocus can record the grid's FocusedCell.
            FocusableProperty.OverrideMetadata(typeof(DataGridCell), new FrameworkPropertyMetadata(true));

            // handledEventsToo is true, so the cell still sees clicks that its editing child has
            // already marked handled.
            EventManager.RegisterClassHandler(typeof(DataGridCell),
                MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnAnyMouseLeftButtonDownThunk), true);

            // Registered with handledEventsToo so focus loss inside an editor that handles the
            // event still clears FocusedCell.
            EventManager.RegisterClassHandler(typeof(DataGridCell),
                LostFocusEvent, new RoutedEventHandler(OnAnyLostFocus), true);

            EventManager.RegisterClassHandler(typeof(DataGridCell),
                GotFocusEvent, new RoutedEventHandler(OnAnyGotFocus), true);
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DataGridCell()
        {
            // SharesProposedValues lets bindings in the cell see values proposed by other bindings
            // in the group before they are committed.
            _bindingGroup = new BindingGroup();
            _bindingGroup.Name = "DataGridCell";
            _bindingGroup.SharesProposedValues = true;
            // Assigning BindingGroup makes child bindings inside the cell join this group.
            BindingGroup = _bindingGroup;
        }

        /// <summary>
        /// Event invoked when cell is selected.
        /// </summary>
        public event RoutedEventHandler Selected
        {
            add => AddHandler(SelectedEvent, value);
            remove => RemoveHandler(SelectedEvent, value);
        }

        /// <summary>
        /// Event invoked when cell is unselected.
        /// </summary>
        public event RoutedEventHandler Unselected
        {
            add => AddHandler(UnselectedEvent, value);
            remove => RemoveHandler(UnselectedEvent, value);
        }

        /// <summary>
        /// True until a child element has been built or assigned by BuildVisualTree.
        /// </summary>
        private bool NeedsVisualTree => (Child == null);

        /// <summary>
        /// Gets the <seealso cref="DataGridCellInfo"/> for the cell.
        /// </summary>
        public DataGridCellInfo Info => _info;

        /// <summary>
        /// Gets or sets a value indicating whether the cell is in edit mode.
        /// </summary>
        public bool IsEditing
        {
            get => (bool)GetValue(IsEditingProperty);
            set => SetValue(IsEditingProperty, value);
        }

        /// <summary>
        /// Gets a value indicating whether or not the <see cref="DataGridCell"/> can be edited.
        /// </summary>
        public bool IsReadOnly => (bool)GetValue(IsReadOnlyProperty);

        /// <summary>
        /// Gets or sets a value indicating whether the cell is selected or not.
        /// </summary>
        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        internal DataGrid Owner => _owner;

        /// <summary>
        /// Focus events bubble up from editors inside the cell; only the nearest enclosing cell
        /// acts, so nested cells do not each update the grid.
        /// </summary>
        private static void OnAnyGotFocus(object sender, RoutedEventArgs e)
        {
            var cell = DataGridHelper.FindVisualParent<DataGridCell>(e.OriginalSource as UIElement);
            if (cell != null && cell == sender)
            {
                var dataGrid = cell.Owner;
                if (dataGrid != null)
                {
                    dataGrid.FocusedCell = cell;
                }
            }
        }

        private static void OnAnyLostFocus(object sender, RoutedEventArgs e)
        {
            var cell = DataGridHelper.FindVisualParent<DataGridCell>(e.OriginalSource as UIElement);
            if (cell != null && cell == sender)
            {
                var dataGrid = cell.Owner;
                // IsKeyboardFocusWithin guards against focus that only moved to another element
                // still inside this cell.
                if (dataGrid != null && !cell.IsKeyboardFocusWithin)
                {
                    // Another cell may already have taken FocusedCell in its GotFocus; only clear
                    // it if it still points here.
                    if (dataGrid.FocusedCell == cell)
                    {
                        dataGrid.FocusedCell = null;
                    }
                }
            }
        }

        private void OnAnyMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Read before any selection change, because HandleSelectionForCellInput may move
            // focus.
            bool keyboardFocusWithin = IsKeyboardFocusWithin;
            bool controlDown = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;

            // if a cell that has selection already and is clicked, 
            // want to toggle selection when mouse up, not here.
            if (keyboardFocusWithin && !controlDown && !e.Handled && this.IsSelected)
            {
                DataGrid owner = Owner;
                if (owner != null)
                {
                    // A click on a cell that is already focused and selected keeps the selection
                    // and begins editing instead of toggling.
                    owner.HandleSelectionForCellInput(this, /* toggle = */false, /* keepSelection = */ true, /* allowsExtended = */false, DataGrid.SelectionSource.MouseDown);
                    if (!IsEditing && !IsReadOnly)
                    {
                        owner.BeginEdit(e);
                        e.Handled = true;
                    }
                }
            }
            else if ((!keyboardFocusWithin || !IsSelected) || controlDown)
            {
                DataGrid owner = Owner;
                if (owner != null)
                {
                    // Toggle only when nothing holds mouse capture, so a click during an active
                    // capture does not flip the selection.
                    owner.HandleSelectionForCellInput(this, /* toggle = */Mouse.Captured == null, /* keepSelection = */ true, /* allowsExtended = */true, DataGrid.SelectionSource.MouseDown);
                }
                // Marked handled even when there is no owner, so the click does not reach elements
                // above the cell.
                e.Handled = true;
            }
        }

        private static void OnAnyMouseLeftButtonDownThunk(object sender, MouseButtonEventArgs e)
        {
            ((DataGridCell)sender).OnAnyMouseLeftButtonDown(e);
        }

        private static object OnCoerceIsReadOnly(DependencyObject d, object baseValue) { return baseValue; }

        private static object OnCoerceStyle(DependencyObject d, object baseValue) { return baseValue; }

        private static void OnIsEditingChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ((DataGridCell)sender).OnIsEditingChanged((bool)e.NewValue);
        }

        /// <summary>
        /// Focus is pulled from the outgoing or incoming editor back to the cell itself, so
        /// keyboard input keeps reaching the grid while the child is replaced.
        /// </summary>
        private void OnIsEditingChanged(bool isEditing)
        {
            if (IsKeyboardFocusWithin && !IsKeyboardFocused)
            {
                Focus();
            }

            DataGrid owner = Owner;
            if (isEditing && owner != null)
            {
                owner.ScrollAnchorCellIntoView();
            }

            // The child depends on IsEditing, so it is rebuilt for edit or display mode on every
            // change.
            BuildVisualTree();
            UpdateVisualState();
        }

        private static void OnIsSelectedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var d = (DataGridCell)sender;
            var isSelected = (bool)e.NewValue;

            // While SyncIsSelected is running, the grid already holds the state, so reporting back
            // to it would echo the change.
            if (!d._syncingIsSelected)
            {
                d.Owner?.CellIsSelectedChanged(d, isSelected);
            }

            // Selected and Unselected are raised even during a sync; only the owner notification
            // is skipped.
            d.RaiseSelectionChangedEvent(isSelected);
            d.UpdateVisualState();
        }

        private static void OnNotifyIsReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dataGridCell = (DataGridCell)d;

            // Close the editing session if we're about to become ReadOnly
            DataGrid owner = dataGridCell.Owner;
            // A cell that becomes read-only cannot keep an open edit, so any edit in progress is
            // cancelled first.
            if ((bool)e.NewValue && owner != null)
            {
                owner.CancelEdit(dataGridCell);
            }

            // Commands such as begin edit depend on IsReadOnly, so WPF is asked to query their
            // CanExecute again.
            CommandManager.InvalidateRequerySuggested();

            dataGridCell.NotifyPropertyChanged(d, string.Empty, e, DataGridNotificationTarget.Cells);
        }

        private static void OnNotifyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DataGridCell)d).NotifyPropertyChanged(d, string.Empty, e, DataGridNotificationTarget.Cells);
        }

        /// <summary>
        /// Called when <see cref="IsSelectedProperty"/> is changed on "d"
        /// (DataGridCell changes from unselected to selected)
        /// </summary>
        private void OnSelected(RoutedEventArgs e)
        {
            RaiseEvent(e);
        }

        /// <summary>
        /// Called when <see cref="IsSelectedProperty"/> is changed on "d"
        /// (DataGridCell is unselected)
        /// </summary>
        private void OnUnselected(RoutedEventArgs e)
        {
            RaiseEvent(e);
        }

        private void RaiseSelectionChangedEvent(bool isSelected)
        {
            if (isSelected)
            {
                OnSelected(new RoutedEventArgs(SelectedEvent, this));
            }
            else
            {
                OnUnselected(new RoutedEventArgs(UnselectedEvent, this));
            }
        }

        private void SendInputToGrid(InputEventArgs e)
        {
            _owner?.OnCellInput(e);
        }

        private void UpdateVisualState()
        {
        }

        /// <summary>
        /// Enters a cell to edit mode. Must be called on the UI thread.
        /// </summary>
        internal void BeginEdit(RoutedEventArgs e)
        {
            IsEditing = true;

            // Null when the child is not a FrameworkElement; the grid's BeginEdit receives that
            // null as is.
            var editingElement = Child as FrameworkElement;
            _owner?.BeginEdit(editingElement, e);
        }

        /// <summary>
        /// Builds the visual tree for a cell when a new template is applied.
        /// </summary>
        internal void BuildVisualTree()
        {
            DataGrid owner = Owner;
            if (owner != null)
            {
                // The grid chooses the edit or display element; it may return the current child
                // again.
                FrameworkElement element = owner.BuildVisualTree(IsEditing, this);

                FrameworkElement oldElement = Child as FrameworkElement;
                if (oldElement != null && oldElement != element)
                {
                    // Detaching the old child's data context stops it from holding on to or
                    // updating the previous item while it is discarded.
                    if (!(oldElement is ContentPresenter oldElementAsContentPresenter))
                    {
                        oldElement.ClearValue(FrameworkElement.DataContextProperty);
                    }
                    else
                    {
                        // A ContentPresenter carries its data through Content, so that is cleared
                        // instead.
                        oldElementAsContentPresenter.Content = null;
                    }
                }
                Child = element;
            }
        }

        /// <summary>
        /// Cancels edit mode, reverting the original cell value.
        /// </summary>
        internal void CancelEdit()
        {
            IsEditing = false;
        }

        /// <summary>
        /// Detaches the cell before it is reused; Info becomes Unset, whose IsValid is false.
        /// </summary>
        internal void ClearCell()
        {
            _owner = null;
            _info = DataGridCellInfo.Unset;
        }

        /// <summary>
        /// Commits IDataGridCell's pending value/state to backend data source.
        /// </summary>
        internal bool CommitEdit()
        {
            // With no owner the commit counts as failed and the cell stays in edit mode.
            bool success = _owner?.CommitEdit(Child as FrameworkElement, this) ?? false;

            if (success)
            {
                IsEditing = false;
            }

            return success;
        }

        internal void NotifyCurrentCellContainerChanged()
        {
            UpdateVisualState();
        }

        internal void NotifyPropertyChanged(DependencyObject d, string propertyName, DependencyPropertyChangedEventArgs e, DataGridNotificationTarget target)
        {
        }

        /// <summary>
        /// Key and text input go to the grid, which owns navigation and editing decisions.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            SendInputToGrid(e);
        }

        /// <summary>
        /// Preview key input is also sent, so the grid can see keys before a child editor handles
        /// them.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            SendInputToGrid(e);
        }

        /// <summary>
        /// When not editing, the wheel event is marked handled and raised again from the cell so it
        /// bubbles to the scrolling parent.
        /// </summary>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            if (!IsEditing)
            {
                // if cell is not focusable then parent of cell will not perform scrolling
                // reroute mouse wheel event to the list view so the grid is scrolled when
                // we scroll this cell.
                e.Handled = true;
                RaiseEvent(new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = MouseWheelEvent,
                    Source = this
                });
            }
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            SendInputToGrid(e);
        }

        /// <summary>
        /// Populates content of a cell with those of a new IDataGridCell, which is
        /// based on a brand new GridElement.  Used when cell scrolls into view.
        /// </summary>
        internal void PrepareCell(object item, DataGridCellInfo info, DataGrid owner)
        {
            // Owner must not be null; the null check that follows never fails after this throw.
            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
            _info = info;

            DataGrid dataGrid = _owner;
            if (dataGrid != null)
            {
                // A reused cell leaves edit mode on reset, which rebuilds its child through
                // OnIsEditingChanged.
                if (IsEditing)
                {
                    IsEditing = false;
                }
                else if (!(Child is FrameworkElement))
                {
                    // We only need to rebuild the visual tree if we're
                    // not already editing.
                    BuildVisualTree();
                }

                // If the state of the cell (selected, current) should
                // be updated as it's loaded, it must be done here.

                Cell c = dataGrid.Cells.GetCell(Info);
                // Selection state comes from the grid's set, not from the cell's previous use.
                bool isSelected = dataGrid.SelectedCellsInternal.Contains(c);
                // Sync, not set: the grid already knows this state and must not be notified back.
                SyncIsSelected(isSelected);
            }

            // Transfers Style and IsReadOnly after Info and Owner are set, so their change
            // callbacks see the new cell.
            DataGridHelper.TransferProperty(this, StyleProperty);
            DataGridHelper.TransferProperty(this, IsReadOnlyProperty);
        }

        /// <summary>
        /// Update *without* raising IsSelectedChanged
        /// </summary>
        internal void SyncIsSelected(bool isSelected)
        {
            // The previous flag is saved and restored, so a nested sync does not end the outer one
            // too early.
            bool wasSyncing = _syncingIsSelected;
            _syncingIsSelected = true;
            try
            {
                IsSelected = isSelected;
            }
            finally
            {
                _syncingIsSelected = wasSyncing;
            }
        }
    }
}
