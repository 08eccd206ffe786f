/*
 * A user control that passes on a close request from its data context. Whenever DataContext
 * changes and the new value is an ICloseRequester, the control subscribes weakly to that
 * requester's RequestClose. When the requester raises the event, the control raises its own
 * RequestClose with itself as the sender.
 */
using System.Windows;
using System.Windows.Controls;
using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.Events;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    /// <summary>
    ///     Interaction logic for SerializationErrorView.xaml
    /// </summary>
    public partial class SerializationErrorView : UserControl, IViewable, ICloseRequester
    {
        private EventListener _listener;
        private EventSource<ICloseRequester, System.EventArgs> _requestClose;

        static SerializationErrorView()
        {
            // The metadata is overridden only for this type, so every DataContext change on an
            // instance calls OnDataContextChanged.
            FrameworkElement.DataContextProperty.OverrideMetadata(
                forType: typeof(SerializationErrorView),
                typeMetadata: new FrameworkPropertyMetadata(
                    propertyChangedCallback: OnDataContextChanged));
        }

        public SerializationErrorView()
        {
            InitializeComponent();
        }

        public IEvent<ICloseRequester, System.EventArgs> RequestClose => _requestClose.Get();

        private void OnCloseRequesterChanged(ICloseRequester value)
        {
            // A null data context, or one that is not an ICloseRequester, subscribes to nothing.
            if (value == null)
            {
                return;
            }

            _listener.SubscribeWeak(
                eventSource: value.RequestClose,
                callback: OnRequestClose);
        }

        private static void OnDataContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SerializationErrorView view)
            {
                ICloseRequester closeRequester = e.NewValue as ICloseRequester;
                view.OnCloseRequesterChanged(closeRequester);
            }
        }

        private void OnRequestClose(ICloseRequester sender, System.EventArgs args)
        {
            // The sender is replaced with this control, and the event args are passed on
            // unchanged.
            _requestClose.Raise(this, args);
        }
    }
}
