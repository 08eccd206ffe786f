/*
 * A gridline in the arrange map: a line from Start to End with a thickness, tagged with a chart
 * direction, a node path and a ZOrder.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IGridlineMapElement : INodePathMapElement, IZOrderMapElement
{
    ChartDirection ChartDirection { get; }

    Point End { get; }

    double LineThickness { get; }

    Point Start { get; }
}
