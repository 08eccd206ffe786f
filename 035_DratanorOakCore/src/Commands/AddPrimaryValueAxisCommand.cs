/*
 * Command naming the plot definition that should gain a primary value axis; the key is stored as
 * given.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands;

public sealed class AddPrimaryValueAxisCommand
{
    public AddPrimaryValueAxisCommand(PlotDefinitionKey plotDefinitionKey)
    {
        PlotDefinitionKey = plotDefinitionKey;
    }

    public PlotDefinitionKey PlotDefinitionKey { get; }
}
