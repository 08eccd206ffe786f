/*
 * Hosts the root view with a bindable slide overlay and a list of layers, and takes focus back to
 * itself when a focus give-away deactivate event routes through it from a UIElement.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Dratanor.UI.Behaviours;

    /// <summary>
    /// Interaction logic for UserInterfaceRoot.xaml
    /// </summary>
    public partial class UserInterfaceRoot : UserControl
    {
        public static readonly DependencyProperty SlideOverlayProperty = DependencyProperty.Register(
            "SlideOverlay", typeof(object), typeof(UserInterfaceRoot), new PropertyMetadata(default(object)));

        public UserInterfaceRoot()
        {
            this.InitializeComponent();
            // Added as a routed handler so the event is caught as it routes through this control.
            this.AddHandler(FocusGiveAway.DeactivateEvent, new RoutedEventHandler(this.OnFocusGiveAway));
        }

        public ObservableCollection<UIElement> OldLayers { get; } = new ObservableCollection<UIElement>();

        public object SlideOverlay
        {
            get => this.GetValue(SlideOverlayProperty);
            set => this.SetValue(SlideOverlayProperty, value);
        }

        private void OnFocusGiveAway(object sender, RoutedEventArgs eventArgs)
        {
            // Sources that are not UIElements are ignored and left unhandled for other listeners.
            if (!(eventArgs.OriginalSource is UIElement))
            {
                return;
            }

            // Logical focus in this control's focus scope moves to the root itself, and marking
            // the event handled stops it from travelling further.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), this);
            eventArgs.Handled = true;
        }
    }
}
