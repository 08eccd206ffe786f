using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// A button that opens its context menu below itself when clicked, as well as on a right
    /// click.
    /// </summary>
    public class ContextMenuButton : Button
    {
        protected override void OnClick()
        {
            if (ContextMenu != null)
            {
                ContextMenu.PlacementTarget = this;
                ContextMenu.Placement = PlacementMode.Bottom;
                ContextMenu.IsOpen = true;
            }

            base.OnClick();
        }
    }
}
