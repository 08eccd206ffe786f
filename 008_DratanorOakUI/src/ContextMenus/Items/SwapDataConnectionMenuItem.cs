/*
 * "Use this data connection" entry for one tracked data service. It switches a page object to that
 * service's key through a baked SwapDataServiceCommand. It shows the same header and icon whether
 * it can act or not; only the command behind it changes.
 */
using System;
using Dratanor.Library.Commands;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tracking;
using Dratanor.Oak.UI.Adapters;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.ContextMenus.Items;

public sealed class SwapDataConnectionMenuItem : IContextMenuItem
{
    private readonly IStatefulCommandHandlerContainer _commands;
    private readonly IDataServiceTracker? _dataServiceTracker;
    private readonly bool _isActive;
    private readonly PageObjectKey _pageObjectKey;

    public SwapDataConnectionMenuItem(
        IStatefulCommandHandlerContainer commands,
        PageObjectKey pageObjectKey,
        IDataServiceTracker? dataServiceTracker,
        bool isActive = false
    )
    {
        _dataServiceTracker = dataServiceTracker;
        _commands = commands ?? throw new ArgumentNullException(nameof(commands));
        _pageObjectKey = pageObjectKey;
        _isActive = isActive;
    }

    public object CreateMenuItem()
    {
        // When this connection is already the active one, or no tracker was given, the shared
        // DisabledCommand.Instance is used and nothing is baked.
        if (_isActive || _dataServiceTracker == null)
        {
            return new ExtendedContextMenuItem(
                DisabledCommand.Instance,
                "Use this data connection",
                Library.Meta.AbstractIcons.DuplicateRow
            );
        }
        else
        {
            // The service key is read from the tracker when the menu is created, not when the item
            // is constructed.
            SwapDataServiceCommand command =
                new(_pageObjectKey, _dataServiceTracker.DataService.Key);

            return new ExtendedContextMenuItem(
                new StatefulCommandAdapter(_commands.Bake(command)),
                "Use this data connection",
                Library.Meta.AbstractIcons.DuplicateRow
            );
        }
    }
}
