/*
 * Command naming the plot definition that should gain a secondary value axis; the key is stored as
 * given.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands;

public sealed class AddSecondaryValueAxisCommand
{
    public AddSecondaryValueAxisCommand(PlotDefinitionKey plotDefinitionKey)
    {
        PlotDefinitionKey = plotDefinitionKey;
    }

    public PlotDefinitionKey PlotDefinitionKey { get; }
}
