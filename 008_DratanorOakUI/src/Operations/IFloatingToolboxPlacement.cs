using System.Windows;
using System.Windows.Controls.Primitives;
using Dratanor.Oak.Core.Modification.Infrastructure;

namespace Dratanor.Oak.UI.Operations
{
    public interface IFloatingToolboxPlacement
    {
        void SetPlacement(Popup popup);
    }
}
