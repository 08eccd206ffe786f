/*
 * CreateMenuItem returns the menu item as a plain object, not a typed control.
 */
namespace Dratanor.Oak.UI.ContextMenus
{
    public interface IContextMenuItem
    {
        object CreateMenuItem();
    }
}
