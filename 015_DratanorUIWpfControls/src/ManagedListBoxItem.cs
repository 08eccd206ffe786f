/*
 * Provides a list box, its item container, and two selection nodes that place an item under its
 * list box in a selection hierarchy. The item container turns mouse clicks into focus and click
 * notifications for its parent ManagedSimpleListBox. It counts clicks with a DoubleClickHandler,
 * may take keyboard focus, raises the bubbling ListItemFocus event for the focus manager, and then
 * calls NotifyListItemClicked. ManagedListBox supplies a selection definition for each item:
 * either the item's own, or a wrapper whose parent node stands for the list box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Automation;
using System;

namespace Dratanor.UI.WpfControls
{
    [TemplatePart(Name = "PART_ScrollViewer", Type = typeof(ScrollViewer))]
    public class ManagedListBox : ManagedSimpleListBox
    {
        #region Private Fields

        private const string _partScrollViewer = "PART_ScrollViewer";

        #endregion

        #region Private Fields

        private ScrollViewer _scrollHost;

        #endregion

        #region Constructors

        static ManagedListBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ManagedListBox),
                new FrameworkPropertyMetadata(typeof(ManagedListBox)));
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Items that implement ISelectable supply their own definition. Any other value, null
        /// included, is wrapped with this list box as its owner.
        /// </summary>
        protected override SelectionSystem.ISelection CreateSelectionDefinition(object value) => value is SelectionSystem.ISelectable type ? type.SelectionDefinition : new ManagedListBoxItemSelection(value, this);

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Null when the template has no part of that name, or when the part is not a
            // ScrollViewer.
            _scrollHost = GetTemplateChild(_partScrollViewer) as ScrollViewer;
        }

        #endregion
    }

    /// <summary>
    /// Leaf selection node for a plain item; its parent node stands for the owning list box, which
    /// makes a two-level hierarchy.
    /// </summary>
    internal sealed class ManagedListBoxItemSelection : SelectionSystem.ISelectionNode, SelectionSystem.ISelection
    {
        #region Private Fields

        private readonly ManagedSimpleListBox _owner;
        private readonly object _value;

        #endregion

        #region Public Constructors

        public ManagedListBoxItemSelection(object value, ManagedSimpleListBox owner)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            _value = value;
            _owner = owner;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a new parent node on each call. Separate instances for the same owner still
        /// match, because ManagedItemsControlSelection.IsSame compares the controls by reference.
        /// </summary>
        public SelectionSystem.ISelectionNode CreateParentSelection()
        {
            return new ManagedItemsControlSelection(_owner);
        }

        public bool IsSame(SelectionSystem.ISelection selection)
        {
            // Only the values are compared, not the owners, so equal values held by two list boxes
            // count as the same selection.
            var itemSelection = selection as ManagedListBoxItemSelection;
            // Compares by value equality, so two equal value-type items boxed separately match.
            return itemSelection != null && Equals(itemSelection._value, _value);
        }

        #endregion
    }

    internal sealed class ManagedItemsControlSelection : SelectionSystem.ISelectionNode, SelectionSystem.ISelection
    {
        #region Private Fields

        private readonly ManagedItemsControl _listBox;

        #endregion

        #region Public Constructors

        public ManagedItemsControlSelection(ManagedItemsControl listBox)
        {
            if (listBox == null)
                throw new ArgumentNullException("listBox");

            _listBox = listBox;
        }

        #endregion

        #region Public Methods

        public SelectionSystem.ISelectionNode CreateParentSelection()
        {
            // Null marks the top of the hierarchy.
            return null;
        }

        public bool IsSame(SelectionSystem.ISelection selection)
        {
            var listBox = selection as ManagedItemsControlSelection;
            return listBox != null && listBox._listBox == _listBox;
        }

        #endregion
    }

    public class ManagedListBoxItem : ContentControl
    {
        #region Public Constructors

        static ManagedListBoxItem()
        {
            // Shares ManagedSimpleListBox's IsSelected key, so the same property carries the flag
            // on both types. Bindings to it on an item are two-way by default, and each change
            // refreshes the visual state.
            IsSelectedProperty = ManagedSimpleListBox.IsSelectedProperty.AddOwner(
                typeof(ManagedListBoxItem),
                new FrameworkPropertyMetadata(
                    Shared.BooleanBoxes.FalseBox,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnIsSelectedChanged));

            // Bubbles up so that an enclosing ManagedItemsControl can record the item in its focus
            // manager.
            ListItemFocusEvent = EventManager.RegisterRoutedEvent(
                "ListItemFocus", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ManagedListBoxItem));

            ShowAsInaccessibleProperty =
                DependencyProperty.Register(
                    "ShowAsInaccessible",
                    typeof(bool),
                    typeof(ManagedListBoxItem),
                    new PropertyMetadata(default(bool)));

            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ManagedListBoxItem),
                new FrameworkPropertyMetadata(typeof(ManagedListBoxItem)));
            // Once makes arrow-key navigation treat the item and its content as a single stop.
            // Local scopes tab-order indices to the item's own subtree.
            KeyboardNavigation.DirectionalNavigationProperty.OverrideMetadata(
                typeof(ManagedListBoxItem),
                new FrameworkPropertyMetadata(KeyboardNavigationMode.Once));
            KeyboardNavigation.TabNavigationProperty.OverrideMetadata(
                typeof(ManagedListBoxItem),
                new FrameworkPropertyMetadata(KeyboardNavigationMode.Local));

            // Enabling or disabling the item, or a change in selection activity, refreshes the
            // visual state in the same way IsSelected does.
            UIElement.IsEnabledProperty.OverrideMetadata(
                typeof(ManagedListBoxItem),
                new UIPropertyMetadata(OnVisualStatePropertyChanged));
            ManagedSimpleListBox.IsSelectionActivePropertyKey.OverrideMetadata(
                typeof(ManagedListBoxItem),
                new FrameworkPropertyMetadata(OnVisualStatePropertyChanged));

            // UI Automation reports the item as offscreen when it is clipped away, for example
            // when it is scrolled out of a ScrollViewer.
            AutomationProperties.IsOffscreenBehaviorProperty.OverrideMetadata(
                typeof(ManagedListBoxItem),
                new FrameworkPropertyMetadata(IsOffscreenBehavior.FromClip));
        }

        #endregion

        private readonly DoubleClickHandler _doubleClickHandler = new DoubleClickHandler();

        #region Private Properties

        /// <summary>
        /// Null when this container was not generated by a ManagedSimpleListBox.
        /// </summary>
        private ManagedSimpleListBox ParentListBox => ItemsControl.ItemsControlFromItemContainer(this) as ManagedSimpleListBox;

        #endregion

        #region Public Fields

        public static readonly DependencyProperty IsSelectedProperty;

        public static readonly RoutedEvent ListItemFocusEvent;

        public static readonly DependencyProperty ShowAsInaccessibleProperty;

        #endregion

        #region Events

        // Provide CLR accessors for the events
        public event RoutedEventHandler ListItemFocus
        {
            add { AddHandler(ListItemFocusEvent, value); }
            remove { RemoveHandler(ListItemFocusEvent, value); }
        }

        #endregion

        #region Public Properties

        public bool IsSelected
        {
            get => (bool) GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, Shared.BooleanBoxes.Box(value));
        }

        public bool ShowAsInaccessible
        {
            get => (bool) GetValue(ShowAsInaccessibleProperty);

            set => SetValue(ShowAsInaccessibleProperty, value);
        }

        #endregion

        internal void ChangeVisualState(bool useTransitions)
        {
        }

        #region Protected Methods

        /// <summary>
        /// Keyboard focus is optional, but the ListItemFocus event and BringIntoView always run. An
        /// item clicked in a list that cannot take keyboard focus is therefore still recorded and
        /// scrolled into view.
        /// </summary>
        protected internal virtual void GrabFocus(bool setKeyboardFocus)
        {
            if (setKeyboardFocus && Focusable)
            {
                Focus();
            }

            OnFocus();

            BringIntoView();
        }

        protected void OnFocus()
        {
            RaiseEvent(new ListItemFocusEventArgs(ListItemFocusEvent, this));
        }

        private void HandleMouseClick(MouseButton mouseButton, int clickCount, UIElement element)
        {
            // An item that cannot be selected ignores the click entirely: no focus, no
            // ListItemFocus event and no notification to the list box.
            if (!ManagedSimpleListBox.UiGetIsSelectable(this))
                return;

            // Without a parent list box, keyboard focus is not requested and the click
            // notification is skipped, but ListItemFocus is still raised.
            GrabFocus(ParentListBox?.IsKeyboardFocusable ?? false);

            ParentListBox?.NotifyListItemClicked(this, mouseButton, clickCount, element);
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ManagedListBoxItem;
            if (control == null)
                return;

            var newValue = (bool) e.NewValue;

            control.UpdateVisualState();
        }

        private static void OnVisualStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ManagedListBoxItem)?.UpdateVisualState();
        }

        /// <summary>
        /// Left clicks are counted on press but reported on release, so a double-click reports
        /// count 1 on the first release and count 2 on the second.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            _doubleClickHandler.RegisterClick();

            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Marking the event handled stops handlers further up the route from acting on the
            // same click, unless they asked for handled events. A release already handled below is
            // not reported.
            if (!e.Handled)
            {
                e.Handled = true;

                HandleMouseClick(MouseButton.Left, _doubleClickHandler.ClickCount, e.OriginalSource as UIElement);
            }

            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Right clicks are counted and reported on press. Both buttons share one counter, so a
        /// left click quickly followed by a right click reports count 2.
        /// </summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            _doubleClickHandler.RegisterClick();

            if (!e.Handled)
            {
                e.Handled = true;

                HandleMouseClick(MouseButton.Right, _doubleClickHandler.ClickCount, e.OriginalSource as UIElement);
            }

            base.OnMouseRightButtonDown(e);
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            ItemsControl owner = null;

            // keep the selected element's parent in order to focus it later
            if (VisualTreeHelper.GetParent(this) == null && IsKeyboardFocusWithin)
            {
                // GetItemsOwner returns the items control whose items host was the old parent
                // panel, or null if that panel was not one, in which case nothing gets focus.
                owner = ItemsControl.GetItemsOwner(oldParent);
            }

            base.OnVisualParentChanged(oldParent);

            // Runs after the base update, so the owner takes keyboard focus from the item that
            // just left the visual tree.
            owner?.Focus();
        }

        internal void UpdateVisualState()
        {
            ChangeVisualState(useTransitions: true);
        }

        #endregion
    }

    public class ManagedScrollViewer : ScrollViewer
    {
        #region Protected Methods

        /// <summary>
        /// These empty overrides skip ScrollViewer's own key handling, so key presses reaching this
        /// viewer do not scroll it.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
        }
        #endregion
    }
}
