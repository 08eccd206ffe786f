/*
 * The base plot space: a bounds rectangle, a growth direction vector and an origin point.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IPlotSpace
{
    Rectangle Bounds { get; }

    Vector GrowthDirection { get; }

    Point Origo { get; }
}
