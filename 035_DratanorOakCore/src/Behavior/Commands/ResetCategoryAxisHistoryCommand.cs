/*
 * Carries the key of the plot definition whose category axis
 * ResetCategoryAxisHistoryCommandHandler resets.
 */
namespace Dratanor.Oak.Core.Behavior.Commands
{
    using Dratanor.Oak.Core.Modification.Modifiers;


    public sealed class ResetCategoryAxisHistoryCommand
    {
        public ResetCategoryAxisHistoryCommand(PlotDefinitionKey plotDefinitionKey)
        {
            this.PlotDefinitionKey = plotDefinitionKey;
        }

        public PlotDefinitionKey PlotDefinitionKey { get; }
    }
}
