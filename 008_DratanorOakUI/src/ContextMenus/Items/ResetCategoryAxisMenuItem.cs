/*
 * "Reset to automatic" entry for one plot definition. It bakes a ResetCategoryAxisCommand keyed by
 * that definition and sets the command through the control's initializer, with no key gesture.
 */
using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.UI.Adapters;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.ContextMenus.Items;

public sealed class ResetCategoryAxisMenuItem : IContextMenuItem
{
    private readonly IStatefulCommandHandlerContainer _commands;
    private readonly PlotDefinitionKey _plotDefinitionKey;

    public ResetCategoryAxisMenuItem(
        PlotDefinitionKey plotDefinitionKey,
        IStatefulCommandHandlerContainer commands
    )
    {
        _plotDefinitionKey = plotDefinitionKey;
        _commands = commands ?? throw new ArgumentNullException(nameof(commands));
    }

    public object CreateMenuItem()
    {
        // The plot definition key is stored without a check; only the command container is
        // null-checked.
        ResetCategoryAxisCommand command = new(_plotDefinitionKey);
        IStatefulCommandHandler statefulCommand = _commands.Bake(command);

        return new ExtendedContextMenuItem
        {
            Command = new StatefulCommandAdapter(statefulCommand),
            Header = "Reset to automatic",
            Icon = Library.Meta.AbstractIcons.Reset
        };
    }
}
