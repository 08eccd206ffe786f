/*
 * Extends the WPF menu item. The constructors set an automation id, a command, a header and an
 * AbstractIcons icon, and can fill the shortcut text from a Hotkey. Every chain ends in the id
 * constructor, so the automation id is set before anything else.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using Dratanor.Input;
using Dratanor.Library.Meta;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// A context menu entry with an abstract icon and a shortcut hint; its id becomes its
    /// automation id.
    /// </summary>
    public class ExtendedContextMenuItem : MenuItem
    {
        /// <summary>
        /// Hides MenuItem's object-typed Icon with a property of type AbstractIcons, defaulting to
        /// None; code that reads the item as a MenuItem still sees the base Icon.
        /// </summary>
        public static new readonly DependencyProperty IconProperty = DependencyProperty.Register(
            nameof(Icon), typeof(AbstractIcons), typeof(ExtendedContextMenuItem), new PropertyMetadata(AbstractIcons.None));

        static ExtendedContextMenuItem()
        {
            // Makes WPF look up the default style by this type rather than by MenuItem's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedContextMenuItem), new FrameworkPropertyMetadata(typeof(ExtendedContextMenuItem)));
        }

        public ExtendedContextMenuItem(string id = null)
        {
            // A null id leaves the automation id unset.
            if (id != null)
                AutomationProperties.SetAutomationId(this, id);
        }

        public ExtendedContextMenuItem(ICommand command, string header, AbstractIcons icon)
            : this(null, command, header, icon)
        {
        }

        public ExtendedContextMenuItem(ICommand command, string header, AbstractIcons icon, Hotkey hotkey)
            : this(null, command, header, icon)
        {
            InputGestureText = hotkey.ToString();
        }

        public ExtendedContextMenuItem(string id, ICommand command, string header, AbstractIcons icon) : this(id)
        {
            Command = command;
            Header = header;
            Icon = icon;
        }

        public ExtendedContextMenuItem(string id, ICommand command, string header, AbstractIcons icon, Hotkey hotkey)
            : this(id, command, header, icon)
        {
            InputGestureText = hotkey.ToString();
        }

        /// <summary>
        /// The shortcut text shown beside the header.
        /// </summary>
        public string Category
        {
            // Category is another name for InputGestureText; setting either changes both.
            get => InputGestureText;
            set => InputGestureText = value;
        }

        public new AbstractIcons Icon
        {
            get => (AbstractIcons)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }
    }
}
