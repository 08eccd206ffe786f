/*
 * Accepts any node whose chart direction, as the path reports it, equals the direction given at
 * construction; the node's annotation type is not checked.
 */
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public class ChartDirectionSelector : ISyntaxNodeSelector
{
    public ChartDirectionSelector(ChartDirection direction) => Direction = direction;

    public ChartDirection Direction { get; }

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver) => path.GetChartDirection() == Direction;
}
