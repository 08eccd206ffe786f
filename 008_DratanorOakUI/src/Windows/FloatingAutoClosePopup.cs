using System.Windows.Controls;
using Dratanor.Events;
using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.Windows
{
    /// <summary>
    /// A popup that shows one piece of content and closes when the user clicks outside it or the
    /// content asks to (<see cref="ICloseRequester"/>).
    /// </summary>
    public sealed class FloatingAutoClosePopup : AutoClosePopup
    {
        private EventListener _listener;

        public FloatingAutoClosePopup(IViewable viewable)
        {
            Child = new ContentControl { Content = viewable, ContentTemplateSelector = ViewTemplateSelector.Instance };
            if (viewable is ICloseRequester closeRequester)
                _listener.SubscribeWeak(closeRequester.RequestClose, (sender, e) => IsOpen = false);
        }
    }
}
