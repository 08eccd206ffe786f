/*
 * A title entry for a drop-down menu. It implements IDropDownMenuItem so it can sit in a
 * DropDownMenu's Items next to selectable entries, and shows the string passed to its constructor
 * through Text. Nothing in this class raises ItemSelected, so the menu's subscription to this
 * entry never closes it.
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
    public sealed class DropDownMenuHeader : System.Windows.Controls.UserControl, IDropDownMenuItem
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(DropDownMenuHeader), new PropertyMetadata(null));

        static DropDownMenuHeader()
        {
            // Makes WPF look up the default style keyed to DropDownMenuHeader instead of the
            // UserControl style.
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DropDownMenuHeader), new FrameworkPropertyMetadata(typeof(DropDownMenuHeader)));
        }

        /// <summary>
        /// This is the only constructor, so an instance needs its text when it is created.
        /// </summary>
        public DropDownMenuHeader(string text)
        {
            Text = text;
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public ICommand ClickCommand { get; }

        /// <summary>
        /// Goes through the dependency property so bindings and styles in the template see changes.
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public IEvent<IDropDownMenuItem, EventArgs> ItemSelected => _itemSelected.Get();

        /// <summary>
        /// <see cref="EventSource"/> used by <see cref="ItemSelected"/>
        /// </summary>
        private EventSource<IDropDownMenuItem, EventArgs> _itemSelected;
    }
}
