using Dratanor.Events;
using Dratanor.Events.Natives;
using System.Collections.Generic;
using System.Windows;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// <inheritdoc/>
    /// </summary>
    public class DropDownMenu : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Dependency property for.<see cref="IsOpen"/>
        /// </summary>
        public static DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(DropDownMenu), new PropertyMetadata(false));

        /// <summary>
        /// Dependency property for <see cref="Items"/>
        /// </summary>
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(IEnumerable<IDropDownMenuItem>), typeof(DropDownMenu), new FrameworkPropertyMetadata(OnItemsChanged));

        /// <summary>
        /// <see cref="EventListener"/>
        /// </summary>
        private EventListener _listener;

        static DropDownMenu()
        {
            // The menu takes its look from a theme style keyed on DropDownMenu.
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DropDownMenu), new FrameworkPropertyMetadata(typeof(DropDownMenu)));
        }

        /// <summary>
        /// Gets or sets if this menu is open or not
        /// </summary>
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        /// <summary>
        /// Gets or sets this menus <see cref="IDropDownMenuItem"/> container
        /// </summary>
        public IEnumerable<IDropDownMenuItem> Items
        {
            get => (IEnumerable<IDropDownMenuItem>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        /// <summary>
        /// Called when <see cref="Items"/> changed
        /// </summary>
        private void Initialize()
        {
            // A null Items collection subscribes nothing and the menu stays as it is.
            if (Items == null)
            {
                return;
            }

            // Every item is subscribed whenever Items is replaced, including headers and
            // separators.
            foreach (IDropDownMenuItem item in Items)
            {
                // Any selection reported by an item closes the menu.
                _listener.SubscribeWeak(item.ItemSelected, OnItemSelected);
            }
        }

        /// <summary>
        /// Called when the <see cref="Items"/> property changed
        /// </summary>
        private static void OnItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DropDownMenu)d).Initialize();
        }

        /// <summary>
        /// Called when an item was selected
        /// </summary>
        private void OnItemSelected(IDropDownMenuItem sender, System.EventArgs args)
        {
            // Closing comes from the item's event, so a Command that ran just before this sees the
            // menu still open.
            IsOpen = false;
        }
    }
}
