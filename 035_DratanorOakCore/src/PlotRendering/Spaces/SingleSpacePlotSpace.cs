/*
 * Plot space that carries only geometry (bounds, origo and radius), with no value axis; the growth
 * direction is fixed at (1, 1).
 */
using System;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Spaces
{
    public class SingleSpacePlotSpace : IPlotSpace
    {
        public SingleSpacePlotSpace(Rectangle bounds, Point origo, Double radius)
        {
            Bounds = bounds;
            Origo = origo;
            Radius = radius;
            GrowthDirection = new Vector(1, 1);
        }

        public Rectangle Bounds { get; }
        public Vector GrowthDirection { get; }
        public Point Origo { get; }
        public Double Radius { get; }
    }
}
