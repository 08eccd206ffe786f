/*
 * Radar plot space that measures value positions from the value axis minimum, so the minimum maps
 * to position 0; a null axis is rejected.
 */
using System;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Spaces
{
    public sealed class RadarPlotSpace : ISingleValueAxisPlotSpace
    {
        public RadarPlotSpace(Rectangle bounds, Point origo, Double radius, IValueAxis valueAxis)
        {
            Bounds = bounds;
            Origo = origo;
            Radius = radius;
            ValueAxis = valueAxis ?? throw new ArgumentNullException(nameof(valueAxis));
            GrowthDirection = new Vector(1, 1);
        }

        public Rectangle Bounds { get; }
        public Vector GrowthDirection { get; }
        public Point Origo { get; }
        public Double Radius { get; }
        public IValueAxis ValueAxis { get; }

        /// <summary>
        /// The unclipped position of the axis minimum is recomputed on every use.
        /// </summary>
        private Double MinValuePosition => ValueAxis.CalculateUnclippedPosition(ValueAxis.MinValue);

        public Double GetValueFromPosition(Double position)
        {
            // Adding the offset back inverts ValueUnclippedPosition: with the minimum at 10 and a
            // value at 40, the shifted position 30 maps back to that value.
            return ValueAxis.GetValueFromPosition(position + MinValuePosition);
        }

        public ClippedPosition ValueClippedPosition(Double value)
        {
            // The clipped position is shifted by the same offset.
            return ValueAxis.CalculateClippedPosition(value) - MinValuePosition;
        }

        public Double ValueUnclippedPosition(Double value)
        {
            return ValueAxis.CalculateUnclippedPosition(value) - MinValuePosition;
        }
    }
}
