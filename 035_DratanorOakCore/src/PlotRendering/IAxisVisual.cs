/*
 * Axis visual with its title, a syntax node identifier and a ZOrder integer for ordering it
 * against other visuals.
 */
namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;

public interface IAxisVisual
{
    ChartLabel AxisTitle { get; }
    SyntaxNodeIdentifier Identifier { get; }
    int ZOrder { get; }
}
