using System;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.Windows
{
    /// <summary>
    /// A titled dialog window around one piece of content; disposing it closes the window and
    /// releases the content.
    /// </summary>
    public sealed class ContainerWindow : PopUpWindow, IDisposable
    {
        private readonly IViewable _viewable;

        public ContainerWindow(IViewable viewable, string title)
            : base(viewable, title)
        {
            _viewable = viewable;
        }

        public void Dispose()
        {
            Close();
            (_viewable as IDisposable)?.Dispose();
        }
    }
}
