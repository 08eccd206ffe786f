/*
 * Merge cells entry for one page object. The command receives only the page object key, and
 * nothing about the current selection is captured here.
 */
using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.Adapters;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.ContextMenus.Items;

public sealed class MergeCellsMenuItem : IContextMenuItem
{
    private readonly IStatefulCommandHandlerContainer _commands;
    private readonly PageObjectKey _pageObjectKey;

    public MergeCellsMenuItem(
        IStatefulCommandHandlerContainer commands,
        PageObjectKey pageObjectKey
    )
    {
        _commands = commands ?? throw new ArgumentNullException(nameof(commands));
        _pageObjectKey = pageObjectKey;
    }

    public object CreateMenuItem()
    {
        // Each CreateMenuItem call bakes a new command in the container, so every menu built gets
        // its own handler.
        AddMergeCellModifierCommand command = new(_pageObjectKey);

        return new ExtendedContextMenuItem(
            new StatefulCommandAdapter(_commands.Bake(command)),
            "Merge cells",
            Library.Meta.AbstractIcons.Link
        );
    }
}
