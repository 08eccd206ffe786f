/*
 * Generic context menu entry that wraps a given stateful command together with a header, an icon
 * and an enabled flag. Each CreateMenuItem call builds a new control around a new adapter over the
 * same command.
 */
using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Adapters;
using Dratanor.Oak.UI.Behavior;
using Dratanor.Oak.UI.Behavior.Commands;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.ContextMenus.Items;

public sealed class ContextMenuItem : IContextMenuItem
{
    private readonly IStatefulCommandHandler _command;
    private readonly string _header;
    private readonly Library.Meta.AbstractIcons _icon;
    private readonly bool _isEnabled;

    public ContextMenuItem(
        IStatefulCommandHandler command,
        Library.Meta.AbstractIcons icon,
        string header,
        bool isEnabled = true
    )
    {
        // Only the command is required; the header is stored as given, and isEnabled defaults to
        // true.
        _command = command ?? throw new ArgumentNullException(nameof(command));
        _icon = icon;
        _header = header;
        _isEnabled = isEnabled;
    }

    public object CreateMenuItem()
    {
        return new ExtendedContextMenuItem()
        {
            Command = new StatefulCommandAdapter(_command),
            Header = _header,
            IsEnabled = _isEnabled,
            Icon = _icon
        };
    }
}
