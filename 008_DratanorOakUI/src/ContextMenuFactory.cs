/*
 * Builds context menu entries from menu command adapters, copying each adapter's name, icon and
 * hotkey text onto the header, icon and category of an ExtendedContextMenuItem or
 * ExtendedContextMenuSubItem. The overloads that take a StatefullCommandMenuItemAdapter bind the
 * adapter itself as the item's command. The generic overloads take an
 * IMenuItemCommandAdapter<TCommand> with a command value and bind whatever the adapter's
 * CreateCommand returns for that value. A null name always yields the header "Unknown".
 */
using Dratanor.Library.Diagnostics;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Behavior.MenuItemCommands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Graphics;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI
{
    public static class ContextMenuFactory
    {
        internal static ExtendedContextMenuItem CreateExtendedMenuItem(StatefullCommandMenuItemAdapter adapter)
        {
            return new ExtendedContextMenuItem
            {
                Header = adapter.Name ?? "Unknown",
                Icon = adapter.Icon,
                Command = adapter,
                Category = adapter.Hotkey.ToString()
            };
        }

        public static ExtendedContextMenuItem CreateExtendedMenuItem<TCommand>(IMenuItemCommandAdapter<TCommand> menuItemCommandHandler, TCommand command)
        {
            return new ExtendedContextMenuItem
            {
                Header = menuItemCommandHandler.Name ?? "Unknown",
                Icon = menuItemCommandHandler.Icon,
                Category = menuItemCommandHandler.Hotkey.ToString(),
                Command = menuItemCommandHandler.CreateCommand(command)
            };
        }

        internal static ExtendedContextMenuItem CreateExtendedMenuSubItem(StatefullCommandMenuItemAdapter adapter, string id = null)
        {
            // The id goes to the sub item's constructor and is null when omitted; the result is
            // returned under its base type ExtendedContextMenuItem.
            return new ExtendedContextMenuSubItem(id)
            {
                Header = adapter.Name ?? "Unknown",
                Icon = adapter.Icon,
                Command = adapter,
                Category = adapter.Hotkey.ToString()
            };
        }

        public static ExtendedContextMenuSubItem CreateExtendedMenuSubItem<TCommand>(IMenuItemCommandAdapter<TCommand> menuItemCommandHandler, TCommand command, string id = null)
        {
            return new ExtendedContextMenuSubItem(id)
            {
                Header = menuItemCommandHandler.Name ?? "Unknown",
                Icon = menuItemCommandHandler.Icon,
                Command = menuItemCommandHandler.CreateCommand(command),
                Category = menuItemCommandHandler.Hotkey.ToString()
            };
        }
    }
}
