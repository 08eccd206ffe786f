using System;
using System.Windows;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.Windows
{
    /// <summary>
    /// A dialog window that shows one piece of content, sized to it and centred over its owner.
    /// </summary>
    public class PopUpWindow : Window
    {
        public PopUpWindow(IViewable viewable, string title)
        {
            Title = title;
            Content = viewable;
            // A view model is shown through its view, named as the project names its views: the
            // Views namespace beside the ViewModels one, View for VM (ViewModels.FeedbackVM through
            // Views.FeedbackView), with the view model as the view's data context.
            if (viewable is not UIElement && ViewOf(viewable.GetType()) is { } view)
            {
                ContentTemplate = new DataTemplate { VisualTree = new FrameworkElementFactory(view) };
            }

            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        internal static Type ViewOf(Type viewModel)
        {
            if (viewModel.Namespace == null || !viewModel.Name.EndsWith("VM", StringComparison.Ordinal))
            {
                return null;
            }

            var name = viewModel.Namespace.Replace(".ViewModels", ".Views") + "." + viewModel.Name.Substring(0, viewModel.Name.Length - 2) + "View";
            var view = viewModel.Assembly.GetType(name);
            return view != null && typeof(FrameworkElement).IsAssignableFrom(view) && view.GetConstructor(Type.EmptyTypes) != null ? view : null;
        }
    }
}
