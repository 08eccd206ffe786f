/*
 * Builds a "Clear cells" context menu entry that runs a clear-cells command for one table object,
 * routed through the UI manager's stateful command handlers.
 */
using System;
using System.Windows.Input;
using Dratanor.Library;
using Dratanor.Input;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.Adapters;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.ContextMenus.Items
{
    public sealed class DeleteCellDataMenuItem : IContextMenuItem
    {
        private readonly PageObjectKey _pageObjectKey;
        private readonly IUIManager _uiManager;

        public DeleteCellDataMenuItem(IUIManager uiManager, PageObjectKey pageObjectKey)
        {
            // A null manager fails at construction rather than later inside CreateMenuItem.
            _uiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
            _pageObjectKey = pageObjectKey;
        }

        public object CreateMenuItem()
        {
            // Each call builds a fresh command and menu item bound to the stored key.
            var command = new ClearTableObjectCellsCommand(_pageObjectKey);
            return new ExtendedContextMenuItem(new StatefulCommandAdapter(_uiManager.StatefulCommandHandlerContainer.Bake(command)), "Clear cells", Library.Meta.AbstractIcons.GarbageCan, ModifierKey.None + Key.Delete);
        }
    }
}
