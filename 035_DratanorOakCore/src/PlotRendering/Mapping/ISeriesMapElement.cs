/*
 * A series map element with its bar point, chart direction and node path.
 */
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public interface ISeriesMapElement : INodePathMapElement
{
    BarPoint BarPoint { get; }

    ChartDirection ChartDirection { get; }
}
