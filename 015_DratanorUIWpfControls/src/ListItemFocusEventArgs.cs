using System.Windows;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// Raised by a list item that took the focus; the innermost owning list records it and marks
    /// the focus assigned, so that outer lists leave it alone.
    /// </summary>
    public sealed class ListItemFocusEventArgs : RoutedEventArgs
    {
        public ListItemFocusEventArgs(RoutedEvent routedEvent, ManagedListBoxItem listBoxItem)
            : base(routedEvent, listBoxItem)
        {
            ListBoxItem = listBoxItem;
        }

        public bool FocusAssigned { get; set; }

        public ManagedListBoxItem ListBoxItem { get; }
    }
}
