/*
 * Immutable request to set the size of the pie plot definition with the given key.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetPieSizeCommand(PlotDefinitionKey plotDefinitionKey, double size)
{
    public PlotDefinitionKey PlotDefinitionKey { get; } = plotDefinitionKey;

    public double Size { get; } = size;
}
