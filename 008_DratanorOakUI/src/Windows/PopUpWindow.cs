using System;
using System.Windows;
using Dratanor.Events;
using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.Interfaces;

namespace Dratanor.Oak.UI.Windows
{
    /// <summary>
    /// A dialog window that shows one piece of content, sized to it and centred over its owner; it
    /// closes when the content asks to (<see cref="ICloseRequester"/>).
    /// </summary>
    public class PopUpWindow : Window
    {
        private EventListener _listener;

        public PopUpWindow(IViewable viewable, string title)
        {
            Title = title;
            Content = viewable;
            // A view model is shown through its view, named as the project names its views.
            ContentTemplateSelector = ViewTemplateSelector.Instance;
            if (viewable is ICloseRequester closeRequester)
                _listener.SubscribeWeak(closeRequester.RequestClose, (sender, e) => Close());

            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// The view of a view model, named as the project names its views: the Views namespace beside
        /// the ViewModels one (or the view model's own namespace), View for VM (ViewModels.FeedbackVM
        /// through Views.FeedbackView; a generic FloaterToggleVM`1 through FloaterToggleView).
        /// </summary>
        internal static Type ViewOf(Type viewModel)
        {
            var vmName = viewModel.Name.Split('`')[0];
            if (viewModel.Namespace == null || !vmName.EndsWith("VM", StringComparison.Ordinal))
            {
                return null;
            }

            var name = viewModel.Namespace.Replace(".ViewModels", ".Views") + "." + vmName.Substring(0, vmName.Length - 2) + "View";
            var view = viewModel.Assembly.GetType(name);
            return view != null && typeof(FrameworkElement).IsAssignableFrom(view) && view.GetConstructor(Type.EmptyTypes) != null ? view : null;
        }
    }
}
