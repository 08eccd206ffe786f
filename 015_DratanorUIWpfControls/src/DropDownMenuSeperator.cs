/*
 * A divider entry for a drop-down menu. It implements IDropDownMenuItem only so it can be placed
 * in a DropDownMenu's Items, and has no properties of its own to show. Nothing in this class
 * raises ItemSelected, so it never closes the menu.
 */
using Dratanor.Events;
using System;
using System.Windows;
using System.Windows.Input;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// <inheritdoc cref="System.Windows.Controls.UserControl"/>
    /// </summary>
    public sealed class DropDownMenuSeperator : System.Windows.Controls.UserControl, IDropDownMenuItem
    {
        static DropDownMenuSeperator()
        {
            // Registers the default style key so its look comes from a style keyed to this type.
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DropDownMenuSeperator), new FrameworkPropertyMetadata(typeof(DropDownMenuSeperator)));
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public ICommand ClickCommand { get; }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public IEvent<IDropDownMenuItem, System.EventArgs> ItemSelected => _itemSelected.Get();

        /// <summary>
        /// <see cref="EventSource"/> used by <see cref="ItemSelected"/>
        /// </summary>
        private EventSource<IDropDownMenuItem, EventArgs> _itemSelected;
    }
}
