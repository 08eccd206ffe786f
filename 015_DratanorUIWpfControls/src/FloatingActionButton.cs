/*
 * A floating button that opens a popup of commands while hovered or clicked. Opening rotates the
 * template's RotateTransform to 45 degrees and closing turns it back to 0, so the icon animates
 * with the popup. The mouse handlers and the open and close helpers work on the button, popup and
 * transform found in OnApplyTemplate. The popup stays open while the pointer moves between the
 * control and the popup. Running a command through ExecuteCommand closes the popup first.
 */
using Dratanor.Events;
using Dratanor.Events.Natives;
using Dratanor.Library.Commands;
using Dratanor.UI.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// <inheritdoc cref="UserControl"/>
    /// </summary>
    [TemplatePart(Name = c_partButtonName, Type = typeof(Button))]
    [TemplatePart(Name = c_partPopupName, Type = typeof(Popup))]
    [TemplatePart(Name = c_partRotateTransformName, Type = typeof(RotateTransform))]
    public class FloatingActionButton : UserControl
    {
        /// <summary>
        /// These names must match the x:Name of the parts in the control template, or the lookups
        /// in OnApplyTemplate return null.
        /// </summary>
        private const string c_partButtonName = "PART_Button";

        private const string c_partPopupName = "PART_Popup";

        private const string c_partRotateTransformName = "PART_RotateTransform";

        /// <summary>
        /// Commands is not read anywhere in this class; it is exposed for the template to bind to.
        /// </summary>
        public static readonly DependencyProperty CommandsProperty = DependencyProperty.Register("Commands", typeof(IEnumerable<IUICommand>), typeof(FloatingActionButton), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ExecuteCommandProperty = DependencyProperty.Register("ExecuteCommand", typeof(ICommand), typeof(FloatingActionButton), new FrameworkPropertyMetadata(null));

        static FloatingActionButton()
        {
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FloatingActionButton), new FrameworkPropertyMetadata(typeof(FloatingActionButton)));
        }

        public FloatingActionButton()
        {
            // ExecuteCommand routes its parameter to OnCommandExcecute, so a template element can
            // pass the command it represents.
            ExecuteCommand = new RelayCommand<object>(OnCommandExcecute);
        }

        public IEnumerable<IUICommand> Commands
        {
            get => (IEnumerable<IUICommand>)GetValue(CommandsProperty);
            set => SetValue(CommandsProperty, value);
        }

        public ICommand ExecuteCommand
        {
            get => (ICommand)GetValue(ExecuteCommandProperty);
            set => SetValue(ExecuteCommandProperty, value);
        }

        private void CloseOptions()
        {
            // HoldEnd keeps the angle at 0 once the 0.1 second animation ends instead of falling
            // back to the base value.
            var transform = new DoubleAnimation
            {
                To = 0,
                Duration = new Duration(TimeSpan.FromSeconds(.1)),
                FillBehavior = FillBehavior.HoldEnd
            };

            _rotateTransform.BeginAnimation(RotateTransform.AngleProperty, transform);

            // The popup closes at once rather than waiting for the rotation to finish.
            _popup.IsOpen = false;
        }

        private void OnButtonClicked(object sender, RoutedEventArgs args)
        {
            // The popup's own state decides the toggle, so a click after hovering has already
            // opened it closes it again.
            if (_popup.IsOpen)
            {
                CloseOptions();
            }
            else
            {
                OpenOptions();
            }
        }

        private void OnCommandExcecute(object obj)
        {
            // Parameters that are not ICommand are ignored; a command runs with a null parameter
            // after the popup has closed.
            if (obj is ICommand cmd)
            {
                CloseOptions();
                cmd.Execute(null);
            }
        }

        private void OnPopupMouseLeave(object sender, MouseEventArgs args)
        {
            // Leaving the popup back onto the button keeps it open; only leaving to somewhere else
            // closes it.
            if (!IsMouseOver)
            {
                CloseOptions();
            }
        }

        private void OpenOptions()
        {
            // Rotates to 45 degrees over the same 0.1 seconds used when closing.
            var transform = new DoubleAnimation
            {
                To = 45,
                Duration = new Duration(TimeSpan.FromSeconds(.1)),
                FillBehavior = FillBehavior.HoldEnd
            };

            _rotateTransform.BeginAnimation(RotateTransform.AngleProperty, transform);

            _popup.IsOpen = true;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (this.GetTemplateChild(c_partButtonName) is Button button)
            {
                // The button is captured in the lambdas so the same instance is used to add and
                // remove the Click handler.
                _listener.SubscribeWeak(new NativeRoutedEvent(e => button.Click += e, e => button.Click -= e), OnButtonClicked);
            }

            _rotateTransform = this.GetTemplateChild(c_partRotateTransformName) as RotateTransform;
            _popup = this.GetTemplateChild(c_partPopupName) as Popup;

            // Without a popup part no MouseLeave handler is attached.
            if (_popup != null)
            {
                _listener.SubscribeWeak(new NativeMouseEvent<object>(e => _popup.MouseLeave += e, e => _popup.MouseLeave -= e), OnPopupMouseLeave);
            }
        }

        /// <inheritdoc/>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Hovering opens the popup without a click.
            OpenOptions();
        }

        /// <inheritdoc/>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            // Moving from the control into the popup keeps it open; the popup's own MouseLeave
            // handler covers leaving it later.
            if (!_popup.IsMouseOver)
            {
                CloseOptions();
            }
        }

        /// <summary>
        /// Holds the button and popup subscriptions made in OnApplyTemplate.
        /// </summary>
        private EventListener _listener;

        private Popup _popup;

        private RotateTransform _rotateTransform;
    }
}
