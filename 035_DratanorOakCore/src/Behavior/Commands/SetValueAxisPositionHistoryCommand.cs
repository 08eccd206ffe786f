/*
 * Carries the input for moving one value axis: the plot definition key, the value axis key within
 * it and the new position; SetValueAxisPositionHistoryCommandHandler passes all three into its
 * processes.
 */
namespace Dratanor.Oak.Core.Behavior.Commands
{
    using Dratanor.Elements.Primitives;
    using Dratanor.Oak.Core.Modification.Modifiers;


    public sealed class SetValueAxisPositionHistoryCommand
    {
        public SetValueAxisPositionHistoryCommand(PlotDefinitionKey plotDefinitionKey, ValueAxisKey valueAxisKey, Position position)
        {
            this.PlotDefinitionKey = plotDefinitionKey;
            this.ValueAxisKey = valueAxisKey;
            this.Position = position;
        }

        public PlotDefinitionKey PlotDefinitionKey { get; }

        public Position Position { get; }

        public ValueAxisKey ValueAxisKey { get; }
    }
}
