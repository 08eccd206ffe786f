using System.Windows;
using System.Windows.Input;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// A managed list of <see cref="ManagedListBoxItem"/>s that selects the items it is told were
    /// clicked: a plain click selects only that item, Ctrl toggles it where more than one item may be
    /// selected, and a right click on an unselected item selects it before its context menu opens.
    /// </summary>
    public abstract class ManagedSimpleListBox : ManagedItemsControl
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.RegisterAttached(
                "IsSelected", typeof(bool), typeof(ManagedSimpleListBox),
                new FrameworkPropertyMetadata(Shared.BooleanBoxes.FalseBox));

        internal static readonly DependencyPropertyKey IsSelectionActivePropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "IsSelectionActive", typeof(bool), typeof(ManagedSimpleListBox),
                new FrameworkPropertyMetadata(Shared.BooleanBoxes.FalseBox, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty IsKeyboardFocusableProperty =
            DependencyProperty.Register(
                "IsKeyboardFocusable", typeof(bool), typeof(ManagedSimpleListBox),
                new PropertyMetadata(Shared.BooleanBoxes.TrueBox));

        /// <summary>
        /// Whether a clicked item also takes the keyboard focus.
        /// </summary>
        public bool IsKeyboardFocusable
        {
            get => (bool) GetValue(IsKeyboardFocusableProperty);
            set => SetValue(IsKeyboardFocusableProperty, Shared.BooleanBoxes.Box(value));
        }

        internal static bool UiGetIsSelectable(DependencyObject element)
        {
            return element is UIElement uiElement && uiElement.IsEnabled;
        }

        protected abstract SelectionSystem.ISelection CreateSelectionDefinition(object value);

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ManagedListBoxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ManagedListBoxItem;
        }

        internal void NotifyListItemClicked(ManagedListBoxItem item, MouseButton mouseButton, int clickCount, UIElement element)
        {
            if (mouseButton == MouseButton.Right)
            {
                if (!item.IsSelected)
                {
                    SelectOnly(item);
                }
                return;
            }

            if (SelectionMode != ManagedSelectionMode.Single && (Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                item.IsSelected = !item.IsSelected;
                return;
            }

            SelectOnly(item);
        }

        private void SelectOnly(ManagedListBoxItem item)
        {
            for (var i = 0; i < Items.Count; i++)
            {
                if (ItemContainerGenerator.ContainerFromIndex(i) is ManagedListBoxItem container && container != item)
                {
                    container.IsSelected = false;
                }
            }

            item.IsSelected = true;
        }
    }
}
