/*
 * Pairs a selection node with the ManagedSimpleListBox that holds it and its index there. All
 * three are set by the constructor, and their setters are private.
 */
using System.Windows;
using Dratanor.SelectionSystem;

namespace Dratanor.UI.WpfControls
{
    internal sealed class ItemInfo
    {
        public ItemInfo(ISelectionNode item, ManagedSimpleListBox container, int index)
        {
            Item = item;
            Container = container;
            Index = index;
        }

        internal ManagedSimpleListBox Container { get; private set; }
        internal int Index { get; private set; }

        internal ISelectionNode Item { get; private set; }
    }
}
