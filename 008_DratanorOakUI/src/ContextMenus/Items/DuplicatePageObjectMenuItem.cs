/*
 * Builds a context-menu entry that duplicates one page object, identified by the key given at
 * construction. Each call to CreateMenuItem makes a new DuplicatePageObjectCommand for that key.
 * The command goes through the container's Bake, is wrapped in a StatefulCommandAdapter, and is
 * shown as an ExtendedContextMenuItem.
 */
using System;
using System.Windows.Input;
using Dratanor.Input;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.Adapters;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.ContextMenus.Items
{
    public sealed class DuplicatePageObjectMenuItem : IContextMenuItem
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly PageObjectKey _pageObjectKey;

        public DuplicatePageObjectMenuItem(IStatefulCommandHandlerContainer commands, PageObjectKey pageObjectKey)
        {
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _pageObjectKey = pageObjectKey;
        }

        public object CreateMenuItem()
        {
            var command = new DuplicatePageObjectCommand(_pageObjectKey);
            // The menu entry carries the label "Duplicate object", the duplicate icon and Ctrl+D
            // as its displayed shortcut. The shortcut is passed in as a ModifierKey plus Key sum.
            return new ExtendedContextMenuItem(new StatefulCommandAdapter(_commands.Bake(command)), "Duplicate object", Library.Meta.AbstractIcons.Duplicate, ModifierKey.Ctrl + Key.D);
        }
    }
}
