/*
 * Renderable, collidable axis element exposing a title, a visual, a line thickness and a position;
 * AxisTitle appears both here and on the IAxisVisual it exposes.
 */
namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.SyntaxStructure;

public interface IAxisMapElement : IRenderableMapElement, ICollidablePlotElement
{
    ChartLabel AxisTitle { get; }
    IAxisVisual AxisVisual { get; }
    double LineThickness { get; }
    Position Position { get; }
}
