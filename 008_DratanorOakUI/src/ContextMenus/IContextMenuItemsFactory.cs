using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Selections.Services;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.ViewModels;
using System.Collections.Immutable;
using Dratanor.Oak.UI.Behavior.Commands;
using Dratanor.Oak.UI.DTO;

namespace Dratanor.Oak.UI.ContextMenus
{
    /// <summary>
    /// Interface for producing context menu items based on the state of the project.
    /// </summary>
    public interface IContextMenuItemsFactory
    {
        /// <summary>
        /// Create context menu items for a specific cell.
        /// </summary>
        /// <param name="uiManager">The current <see cref="IUIManager"/> instance.</param>
        /// <param name="cellSelectionService">A <see cref="CellSelectionService"/>.</param>
        /// <param name="pageObjectKey">A <see cref="PageObjectKey"/>.</param>
        /// <returns>An immutable array of <see cref="IContextMenuItem"/>.</returns>
        ImmutableArray<IContextMenuItem> GetCellMenuItems(IUIManager uiManager, CellSelectionService cellSelectionService, PageObjectKey pageObjectKey);

        /// <summary>
        /// Create context menu items for a specific column.
        /// </summary>
        /// <param name="uiManager">The current <see cref="IUIManager"/> instance.</param>
        /// <param name="cellSelectionService">A <see cref="CellSelectionService"/>.</param>
        /// <param name="pageObjectKey">A <see cref="PageObjectKey"/>.</param>
        /// <returns>An immutable array of <see cref="IContextMenuItem"/>.</returns>
        ImmutableArray<IContextMenuItem> GetColumnMenuItems(IUIManager uiManager, CellSelectionService cellSelectionService, PageObjectKey pageObjectKey);

        /// <summary>
        /// Create context menu items for a specific row.
        /// </summary>
        /// <param name="uiManager">The current <see cref="IUIManager"/> instance.</param>
        /// <param name="cellSelectionService">A <see cref="CellSelectionService"/>.</param>
        /// <param name="pageObjectKey">A <see cref="PageObjectKey"/>.</param>
        /// <returns>An immutable array of <see cref="IContextMenuItem"/>.</returns>
        ImmutableArray<IContextMenuItem> GetRowMenuItems(IUIManager uiManager, CellSelectionService cellSelectionService, PageObjectKey pageObjectKey);

        /// <summary>
        /// Create context menu items for a specific table (not a row or column).
        /// </summary>
        /// <param name="uiManager">The current <see cref="IUIManager"/> instance.</param>
        /// <param name="cellSelectionService">A <see cref="CellSelectionService"/>.</param>
        /// <param name="pageObjectKey">A <see cref="PageObjectKey"/>.</param>
        /// <returns>An immutable array of <see cref="IContextMenuItem"/>.</returns>
        ImmutableArray<IContextMenuItem> GetTableObjectMenuItems(IUIManager uiManager, CellSelectionService cellSelectionService, PageObjectKey pageObjectKey);
    }
}
