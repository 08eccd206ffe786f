using Dratanor.Events;
using Dratanor.Events.Natives;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// Expandable item of the <see cref="Accordion"/>
    /// </summary>
    [TemplatePart(Name = _partButtonName, Type = typeof(System.Windows.Controls.Button))]
    public class AccordionItem : System.Windows.Controls.Control
    {
        /// <summary>
        /// Name of the part of toggling <see cref="System.Windows.Controls.Button"/>
        /// </summary>
        private const string _partButtonName = "PART_Button";

        /// <summary>
        /// Dependency property for <see cref="Content"/>
        /// </summary>
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(IViewModel), typeof(AccordionItem), new PropertyMetadata(null));

        /// <summary>
        /// Dependency property for <see cref="Expanded"/>
        /// </summary>
        private static readonly DependencyPropertyKey ExpandedPropertyKey = DependencyProperty.RegisterReadOnly("Expanded", typeof(bool), typeof(AccordionItem), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Dependency property for <see cref="Expanded"/>
        /// </summary>
        public static readonly DependencyProperty ExpandedProperty = ExpandedPropertyKey.DependencyProperty;

        /// <summary>
        /// Dependency property for <see cref="Header"/>
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(AccordionItem), new PropertyMetadata(null));

        /// <summary>
        /// Dependency property for <see cref="StatusIcon"/>
        /// </summary>
        private static readonly DependencyPropertyKey StatusIconPropertyKey = DependencyProperty.RegisterReadOnly("StatusIcon", typeof(AbstractIcons), typeof(AccordionItem), new FrameworkPropertyMetadata(AbstractIcons.None));

        /// <summary>
        /// Dependency property for <see cref="StatusIcon"/>
        /// </summary>
        public static readonly DependencyProperty StatusIconProperty = StatusIconPropertyKey.DependencyProperty;

        /// <summary>
        /// Every AccordionItem looks up its template from a theme style keyed on its own type.
        /// </summary>
        static AccordionItem()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AccordionItem), new FrameworkPropertyMetadata(typeof(AccordionItem)));
        }

        /// <summary>
        /// Items made with this constructor start collapsed.
        /// </summary>
        public AccordionItem(string header, IViewModel content)
            : this(header, content, false)
        {
        }

        /// <summary>
        /// There is no parameterless constructor, so items must be built in code rather than
        /// declared in XAML.
        /// </summary>
        public AccordionItem(string header, IViewModel content, bool startExpanded)
        {
            Header = header;
            Content = content;

            // Going through the private setter also sets StatusIcon, so the arrow agrees with the
            // starting state before any template is applied.
            Expanded = startExpanded;
        }

        /// <summary>
        /// Gets the corresponding status icon
        /// </summary>
        private AbstractIcons GetStatusIcon
        {
            // Expanded shows the up arrow and collapsed shows the down arrow.
            get => Expanded ? AbstractIcons.ArrowUp : AbstractIcons.ArrowDown;
        }

        /// <summary>
        /// Content of this expandable
        /// </summary>
        public IViewModel Content
        {
            get => (IViewModel)GetValue(ContentProperty);
            set => this.SetValue(ContentProperty, value);
        }

        /// <summary>
        /// Defines if this item is expanded or not
        /// </summary>
        public bool Expanded
        {
            get => (bool)GetValue(ExpandedProperty);
            // Only the item itself can change Expanded, either at construction or through the
            // toggle button.
            private set
            {
                this.SetValue(ExpandedPropertyKey, value);
                // StatusIcon has to follow every change of Expanded, so it is set right after the
                // state changes and not bound separately.
                StatusIcon = GetStatusIcon;
            }
        }

        /// <summary>
        /// Header of this expandable
        /// </summary>
        public string Header
        {
            get => (string)GetValue(HeaderProperty);
            set => this.SetValue(HeaderProperty, value);
        }

        /// <summary>
        /// Type of the status icon
        /// <remarks>
        /// Change the look of the status icon via the key "AccordionItemStatusIconStyle"
        /// </remarks>
        /// </summary>
        public AbstractIcons StatusIcon
        {
            get => (AbstractIcons)this.GetValue(StatusIconProperty);
            private set => this.SetValue(StatusIconPropertyKey, value);
        }

        /// <summary>
        /// Called when <see cref="_toggleButton"/> was clicked
        /// </summary>
        private void OnToggleButtonClick(object sender, RoutedEventArgs args)
        {
            // Each click flips the state, and the setter keeps the icon in step.
            Expanded = !Expanded;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A template without PART_Button leaves the item with no way to toggle.
            _toggleButton = this.GetTemplateChild(_partButtonName) as Button;

            if (_toggleButton != null)
            {
                // The icon is refreshed here as well, in case the template is applied after the
                // state changed.
                StatusIcon = GetStatusIcon;
                // The click handler is attached weakly through the listener, so the subscription
                // does not by itself keep the item alive.
                _listener.SubscribeWeak(new NativeRoutedEvent(e => _toggleButton.Click += e, e => _toggleButton.Click -= e), OnToggleButtonClick);
            }
        }

        /// <summary>
        /// <see cref="EventListener"/>
        /// </summary>
        private EventListener _listener;

        /// <summary>
        /// The toggling <see cref="System.Windows.Controls.Button"/>
        /// </summary>
        private Button _toggleButton;
    }
}
