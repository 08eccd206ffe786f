using Dratanor.Events;
using Dratanor.Events.Natives;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using System;
using System.Windows;
using System.Windows.Input;
using WinControls = System.Windows.Controls;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// <inheritdoc cref="WinControls.UserControl"/>
    /// </summary>
    public class DropDownMenuItem : WinControls.UserControl, IDropDownMenuItem
    {
        /// <summary>
        /// ClickCommand is read-only to outside code and is fixed once in the constructor.
        /// </summary>
        private static readonly DependencyPropertyKey s_clickCommandPropertyKey = DependencyProperty.RegisterReadOnly("ClickCommand", typeof(ICommand), typeof(DropDownMenuItem), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Dependency property for <see cref="ClickCommand"/>
        /// </summary>
        public static readonly DependencyProperty ClickCommandProperty = s_clickCommandPropertyKey.DependencyProperty;

        /// <summary>
        /// The value passed to both CanExecute and Execute of Command.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(DropDownMenuItem), new PropertyMetadata(null));

        /// <summary>
        /// Dependency property for <see cref="Command"/>
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(DropDownMenuItem), new PropertyMetadata(null));

        /// <summary>
        /// Dependency property for <see cref="Icon"/>
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(AbstractIcons), typeof(DropDownMenuItem), new PropertyMetadata(AbstractIcons.None));

        /// <summary>
        /// Dependency property for <see cref="PrimaryText"/>
        /// </summary>
        public static readonly DependencyProperty PrimaryTextProperty = DependencyProperty.Register("PrimaryText", typeof(string), typeof(DropDownMenuItem), new PropertyMetadata(null));

        /// <summary>
        /// Dependency property for <see cref="SecondaryText"/>
        /// </summary>
        public static readonly DependencyProperty SecondaryTextProperty = DependencyProperty.Register("SecondaryText", typeof(string), typeof(DropDownMenuItem), new PropertyMetadata(null));

        static DropDownMenuItem()
        {
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DropDownMenuItem), new FrameworkPropertyMetadata(typeof(DropDownMenuItem)));
        }

        public DropDownMenuItem()
        {
            // The template binds to ClickCommand, which wraps the caller's Command so that
            // selection is always reported.
            ClickCommand = new RelayCommand(OnClickCommand);
        }

        /// <summary>
        /// Gets the <see cref="ICommand"/> object
        /// </summary>
        public ICommand ClickCommand
        {
            get => (ICommand)GetValue(ClickCommandProperty);
            private set => this.SetValue(s_clickCommandPropertyKey, value);
        }

        /// <summary>
        /// Gets or sets the corresponding command parameter
        /// </summary>
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// Gets or sets the command
        /// </summary>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Gets or sets the corresponding icon
        /// </summary>
        public AbstractIcons Icon
        {
            get => (AbstractIcons)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// Gets or sets the primary text
        /// </summary>
        public string PrimaryText
        {
            get => (string)GetValue(PrimaryTextProperty);
            set => SetValue(PrimaryTextProperty, value);
        }

        /// <summary>
        /// Gets or sets the secondary text
        /// </summary>
        public string SecondaryText
        {
            get => (string)GetValue(SecondaryTextProperty);
            set => SetValue(SecondaryTextProperty, value);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public IEvent<IDropDownMenuItem, System.EventArgs> ItemSelected => _itemSelected.Get();

        /// <summary>
        /// Called when the item was clicked
        /// </summary>
        private void OnClickCommand()
        {
            // A missing Command, or one that refuses the parameter, is skipped silently and the
            // click still counts as a selection.
            if (Command != null && Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }

            // The event is raised whether or not Command ran, so the owning menu closes on every
            // click.
            _itemSelected.Raise(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// <see cref="EventSource"/> for <see cref="ItemSelected"/>
        /// </summary>
        private EventSource<IDropDownMenuItem, System.EventArgs> _itemSelected;
    }
}
