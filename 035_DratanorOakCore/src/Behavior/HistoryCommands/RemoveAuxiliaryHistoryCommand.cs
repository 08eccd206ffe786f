/*
 * Holds the two keys needed to remove an auxiliary: the auxiliary's key and the key of the plot
 * definition to change.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using Modification.Modifiers;

    public sealed class RemoveAuxiliaryHistoryCommand
    {
        public RemoveAuxiliaryHistoryCommand(ModifierAuxiliaryKey auxiliaryKey, PlotDefinitionKey plotDefinitionKey)
        {
            this.AuxiliaryKey = auxiliaryKey;
            this.PlotDefinitionKey = plotDefinitionKey;
        }

        public ModifierAuxiliaryKey AuxiliaryKey { get; }

        public PlotDefinitionKey PlotDefinitionKey { get; }
    }
}
