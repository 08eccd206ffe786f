/*
 * Holds a category axis tickmark position and the key of the plot definition to apply it to.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using Enums;

    using Modification.Modifiers;

    public sealed class SetCategoryAxisTickmarkPositionHistoryCommand
    {
        public SetCategoryAxisTickmarkPositionHistoryCommand(TickmarkPosition tickmarkPosition, PlotDefinitionKey plotDefinitionKey)
        {
            this.TickmarkPosition = tickmarkPosition;
            this.PlotDefinitionKey = plotDefinitionKey;
        }

        public PlotDefinitionKey PlotDefinitionKey { get; }

        public TickmarkPosition TickmarkPosition { get; }
    }
}
