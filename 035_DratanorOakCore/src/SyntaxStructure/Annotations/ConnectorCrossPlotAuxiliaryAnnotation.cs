/*
 * Positional record for a cross-plot connector that holds only a producer, an auxiliary key and a
 * direction. It is unfilled and graphics-only.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record ConnectorCrossPlotAuxiliaryAnnotation(
    ISyntaxNodeProducer Producer,
    ModifierAuxiliaryKey AuxiliaryKey,
    ChartDirection ChartDirection
) : ISyntaxNodeAnnotation
{
    public FilterDomain Domain => FilterDomain.Graphics;

    public bool IsFilled => false;
}
