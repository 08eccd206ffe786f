using System.Windows.Controls;
using Dratanor.Library.MVVM;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.Windows
{
    /// <summary>
    /// A popup that shows one piece of content and closes when the user clicks outside it.
    /// </summary>
    public sealed class FloatingAutoClosePopup : AutoClosePopup
    {
        public FloatingAutoClosePopup(IViewable viewable)
        {
            Child = new ContentControl { Content = viewable, ContentTemplateSelector = ViewTemplateSelector.Instance };
        }
    }
}
