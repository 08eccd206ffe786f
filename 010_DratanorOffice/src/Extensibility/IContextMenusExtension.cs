using Dratanor.Office.Extensibility.Interfaces;
using System.Collections.Immutable;

namespace Dratanor.Office.Extensibility
{
    /// <summary>
    /// Supplies the context menus that the ribbon markup extends.
    /// </summary>
    public interface IContextMenusExtension
    {
        ImmutableList<IContextMenusChild> CreateContextMenus();
    }
}
