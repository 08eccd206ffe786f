/*
 * Implementations set where a WPF Popup appears when SetPlacement is called.
 */
using System.Windows.Controls.Primitives;

namespace Dratanor.Oak.Core.Positioning
{
    public interface IFloatingToolboxPlacement
    {
        void SetPlacement(Popup popup);
    }
}
