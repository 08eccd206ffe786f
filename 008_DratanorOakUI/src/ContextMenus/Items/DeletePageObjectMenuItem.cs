/*
 * Delete entry for one page object, shown with the plain Delete key as its gesture. Every call to
 * CreateCommand bakes a new DeletePageObjectCommand in the container, and CreateMenuItem builds
 * its entry from that.
 */
using System;
using System.Windows.Input;
using Dratanor.Foundation;
using Dratanor.Input;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Adapters;
using Dratanor.Oak.UI.Behavior;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.ContextMenus.Items;

public sealed class DeletePageObjectMenuItem : IContextMenuItem
{
    private readonly IStatefulCommandHandlerContainer _commands;
    private readonly PageObjectKey _pageObjectKey;

    public DeletePageObjectMenuItem(
        IStatefulCommandHandlerContainer commands,
        PageObjectKey pageObjectKey
    )
    {
        _commands = commands ?? throw new ArgumentNullException(nameof(commands));
        _pageObjectKey = pageObjectKey;
    }

    /// <summary>
    /// What pressing the entry runs: the deletion, baked in the command container.
    /// </summary>
    public StatefulCommandAdapter CreateCommand()
    {
        DeletePageObjectCommand command = new(_pageObjectKey);
        return new StatefulCommandAdapter(_commands.Bake(command));
    }

    public object CreateMenuItem()
    {
        // The last argument pairs no modifier with the Delete key, which gives the gesture
        // attached to the entry.
        return new ExtendedContextMenuItem(
            CreateCommand(),
            "Delete",
            Library.Meta.AbstractIcons.Close,
            ModifierKey.None + Key.Delete
        );
    }
}
