/*
 * Base for list controls that share focus tracking and pass item-collection changes to typed
 * virtual hooks. Items raise a bubbling ListItemFocus event. The first ManagedItemsControl on its
 * route stores the item in its FocusManager and marks the event so that outer controls leave it
 * alone. Setting FocusManager also registers the control as that manager's default. OnItemsChanged
 * sends each collection change, by action, to one hook before the base handling runs.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using Dratanor.Library.Optimization;

namespace Dratanor.UI.WpfControls
{
    public abstract class ManagedItemsControl : ItemsControl
    {
        #region Public Fields

        /// <summary>
        /// The change callback runs only when the effective value changes, so a control left on the
        /// shared default never reaches DefaultTo through it.
        /// </summary>
        public static readonly DependencyProperty FocusManagerProperty =
            DependencyProperty.Register(
                "FocusManager",
                typeof(ManagedFocusManager), typeof(ManagedItemsControl),
                new PropertyMetadata(ManagedFocusManager.Default, OnFocusManagerPropertyChanged));

        public static readonly DependencyProperty SelectionModeProperty =
            DependencyProperty.Register(
                "SelectionMode",
                typeof(ManagedSelectionMode), typeof(ManagedItemsControl),
                new PropertyMetadata(ManagedSelectionMode.Extended));

        #endregion

        #region Constructors

        static ManagedItemsControl()
        {
            // Registered for ManagedSimpleListBox rather than this base type. Arrow keys move
            // focus inside the list box and stop at its first and last elements instead of leaving
            // it.
            KeyboardNavigation.DirectionalNavigationProperty.OverrideMetadata(
                typeof(ManagedSimpleListBox),
                new FrameworkPropertyMetadata(KeyboardNavigationMode.Contained));
        }

        protected ManagedItemsControl()
        {
            // Runs as the event bubbles up from any item container below this control, including
            // items of nested controls.
            AddHandler(ManagedListBoxItem.ListItemFocusEvent, new RoutedEventHandler(OnListItemFocus));
        }

        #endregion

        #region Public Properties

        public ManagedFocusManager FocusManager
        {
            get { return (ManagedFocusManager) GetValue(FocusManagerProperty); }
            set { SetValue(FocusManagerProperty, value); }
        }

        public ManagedSelectionMode SelectionMode
        {
            get { return (ManagedSelectionMode) GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        protected SuspendService AutoFocusSuspendService { get; } = new SuspendService();

        #endregion

        #region Private Methods

        private void OnFocusManagerChangedCore()
        {
            FocusManager.DefaultTo(this);
            OnFocusManagerChanged();
        }

        private static void OnFocusManagerPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ManagedItemsControl control))
                return;

            control.OnFocusManagerChangedCore();
        }

        private void OnListItemFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            if (!(routedEventArgs is ListItemFocusEventArgs args))
                return;

            // FocusAssigned lets only the innermost ManagedItemsControl on the route record the
            // item; enclosing controls see the flag set and return.
            if (args.FocusAssigned)
                return;

            FocusManager.SetFocused(args.ListBoxItem);
            args.FocusAssigned = true;
        }

        #endregion

        #region Protected Methods

        protected virtual void OnFocusManagerChanged()
        {
        }

        protected virtual void OnItemInsertedInSource(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
        }

        protected virtual void OnItemMovedInSource(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
        }

        protected virtual void OnItemRemovedFromSource(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
        }

        protected virtual void OnItemReplacedInSource(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
        }

        /// <summary>
        /// The hooks run before base.OnItemsChanged, so they see each change before the base
        /// ItemsControl processes it.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    OnItemInsertedInSource(e);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    OnItemRemovedFromSource(e);
                    break;

                case NotifyCollectionChangedAction.Move:
                    OnItemMovedInSource(e);
                    break;

                case NotifyCollectionChangedAction.Replace:
                    OnItemReplacedInSource(e);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // For Reset, the parameterless overload passes the whole current source
                    // instead of the change arguments.
                    OnItemsSourceReset();
                    break;
            }

            base.OnItemsChanged(e);
        }

        protected virtual void OnItemsSourceReset(IEnumerable newValues)
        {
        }

        protected void OnItemsSourceReset()
        {
            // Passes an empty sequence when ItemsSource is null, for example when items were added
            // directly to Items, so overrides never receive null.
            IEnumerable itemsSource = ItemsSource ?? Enumerable.Empty<object>();
            OnItemsSourceReset(itemsSource);
        }

        #endregion
    }
}
