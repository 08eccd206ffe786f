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
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
