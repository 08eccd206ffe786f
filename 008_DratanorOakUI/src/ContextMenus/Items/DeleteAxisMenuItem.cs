/*
 * Builds the context menu entry that removes a plot's secondary value axis. The command is baked
 * through the stateful command container and wrapped in an adapter so the WPF menu can invoke it.
 * The entry is always enabled.
 */
using Dratanor.Library.Meta;
using Dratanor.UI.WpfControls;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.UI.Adapters;
using System;

namespace Dratanor.Oak.UI.ContextMenus.Items
{
    public sealed class DeleteAxisMenuItem : IContextMenuItem
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly PlotDefinitionKey _plotDefinitionKey;

        public DeleteAxisMenuItem(IStatefulCommandHandlerContainer commands, PlotDefinitionKey plotDefinitionKey)
        {
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _plotDefinitionKey = plotDefinitionKey;
        }

        /// <summary>
        /// Each call bakes a new command and returns a new menu item, both tied to the plot
        /// definition key captured at construction.
        /// </summary>
        public Object CreateMenuItem()
        {
            // Delete the axis and all tracks associated with it
            var command = _commands.Bake(new RemoveSecondaryValueAxisCommand(_plotDefinitionKey));

            return new ExtendedContextMenuItem { Command = new StatefulCommandAdapter(command), Header = "Remove secondary axis", IsEnabled = true, Icon = AbstractIcons.Remove };
        }
    }
}
