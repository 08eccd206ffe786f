/*
 * Immutable request to turn smooth line drawing on or off for the plot definition with the given
 * key.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetPlotDefinitionSmoothLineCommand(bool useSmoothLines, PlotDefinitionKey plotDefinitionKey)
{
    public PlotDefinitionKey PlotDefinitionKey { get; } = plotDefinitionKey;
    
    public bool UseSmoothLines { get; } = useSmoothLines;
}
