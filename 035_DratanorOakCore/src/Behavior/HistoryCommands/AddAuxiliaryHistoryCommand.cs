/*
 * Immutable request to add a modifier auxiliary to the plot definition named by the key.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class AddAuxiliaryHistoryCommand
    {
        public AddAuxiliaryHistoryCommand(PlotDefinitionKey plotDefinitionKey, IModifierAuxiliary auxiliary)
        {
            PlotDefinitionKey = plotDefinitionKey;
            // The auxiliary must be non-null; the key is stored without any check.
            Auxiliary = auxiliary ?? throw new ArgumentNullException(nameof(auxiliary)); 
        }

        public IModifierAuxiliary Auxiliary { get; }
        public PlotDefinitionKey PlotDefinitionKey { get; }
    }
}
