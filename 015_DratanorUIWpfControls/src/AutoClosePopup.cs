using System.Windows.Controls.Primitives;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// A popup that closes itself when the user clicks outside it.
    /// </summary>
    public class AutoClosePopup : Popup
    {
        public AutoClosePopup()
        {
            StaysOpen = false;
        }
    }
}
