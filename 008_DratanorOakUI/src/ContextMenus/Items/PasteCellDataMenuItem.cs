/*
 * Paste entry for a table page object. It bakes a PasteCellDataFromClipboardCommand that carries
 * the page object key and the anchor selection bounds captured at construction.
 */
using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.TableSelectionSystem;
using Dratanor.Oak.UI.Adapters;
using Dratanor.Oak.UI.Behavior.Commands;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.ContextMenus.Items;

public sealed class PasteCellDataMenuItem : IContextMenuItem
{
    private readonly ISelectionBounds _anchor;
    private readonly IStatefulCommandHandlerContainer _commands;
    private readonly PageObjectKey _pageObjectKey;

    public PasteCellDataMenuItem(
        IStatefulCommandHandlerContainer commands,
        PageObjectKey pageObjectKey,
        ISelectionBounds anchor
    )
    {
        _commands = commands ?? throw new ArgumentNullException(nameof(commands));
        _pageObjectKey = pageObjectKey;
        // The anchor is required; a null commands or anchor throws ArgumentNullException before
        // any menu is built.
        _anchor = anchor ?? throw new ArgumentNullException(nameof(anchor));
    }

    public object CreateMenuItem()
    {
        // The anchor fixed when this item was constructed is used, even if the selection has
        // changed by the time the menu is created.
        PasteCellDataFromClipboardCommand command = new(_pageObjectKey, _anchor);

        return new ExtendedContextMenuItem(
            new StatefulCommandAdapter(_commands.Bake(command)),
            "Paste",
            Library.Meta.AbstractIcons.Paste
        );
    }
}
