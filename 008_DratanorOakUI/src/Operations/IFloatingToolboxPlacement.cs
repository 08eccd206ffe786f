/*
 * Applies placement settings to a WPF Popup.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Dratanor.Oak.UI.Operations
{
    public interface IFloatingToolboxPlacement
    {
        void SetPlacement(Popup popup);
    }
}
