/*
 * Read-only request to show one value axis of a plot definition, holding the axis key and the plot
 * definition key as passed.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ShowValueAxisHistoryCommand
    {
        public ShowValueAxisHistoryCommand(ValueAxisKey valueAxisKey, PlotDefinitionKey plotDefinitionKey)
        {
            ValueAxisKey = valueAxisKey;
            PlotDefinitionKey = plotDefinitionKey;
        }

        public PlotDefinitionKey PlotDefinitionKey { get; }
        public ValueAxisKey ValueAxisKey { get; }
    }
}
