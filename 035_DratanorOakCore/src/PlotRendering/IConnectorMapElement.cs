/*
 * A connector line in the arrange map, given by start and end points and a thickness, with a node
 * path and ZOrder.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IConnectorMapElement : INodePathMapElement, IZOrderMapElement
{
    Point End { get; }

    double LineThickness { get; }

    Point Start { get; }
}
