using Dratanor.Library.Geometry;
using System.Linq;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    /// Represents a value plot space whose value axes accept values from bottom (vertical)
    /// and left (horizontal) to top (vertical) amd right (horizontal) respectively.
    /// </summary>
    public sealed class ValuePlotSpace : IValuePlotSpace
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValuePlotSpace"/> class.
        /// </summary>
        /// <param name="bounds">A rectangle describing the occupied space.</param>
        /// <param name="origo">The zero point of the space.</param>
        /// <param name="verticalValueAxis">A vertical value axis to represent the plotted values.</param>
        /// <param name="horizontalValueAxis">A horizontal value axis to represent the plotted values.</param>
        /// <param name="growthDirection">A vector describing the growth direction of the plot space.</param>
        public ValuePlotSpace(Rectangle bounds, Point origo, IValueAxis verticalValueAxis, IValueAxis horizontalValueAxis, Vector growthDirection)
        {
            Bounds = bounds;
            Origo = origo;
            VerticalValueAxis = verticalValueAxis;
            HorizontalValueAxis = horizontalValueAxis;
            GrowthDirection = growthDirection;
        }

        /// <inheritdoc />
        public Rectangle Bounds { get; }

        /// <inheritdoc />
        public Vector GrowthDirection { get; }

        /// <inheritdoc />
        public IValueAxis HorizontalValueAxis { get; }

        /// <inheritdoc />
        public Point Origo { get; }

        /// <inheritdoc />
        public IValueAxis VerticalValueAxis { get; }
        
        #region AxisPlotSpace Interface: Horizontal value axis

        double IHorizontalValueAxisPlotSpace.GetValueFromPosition(double position)
        {
            // Horizontal values grow to the right of origo, and no growth direction is applied.
            double unclipped = position - Origo.X;
            return HorizontalValueAxis.GetValueFromPosition(unclipped);
        }

        public ClippedPosition HorizontalClippedPosition(double value)
        {
            var (clipped, clipping) = HorizontalValueAxis.CalculateClippedPosition(value);
            return new ClippedPosition(Origo.X + clipped, clipping);
        }

        public ClippingLocation HorizontalClippingLocation(double value)
        {
            return HorizontalValueAxis.CalculateClippingLocation(value);
        }

        public double HorizontalUnclippedPosition(double value)
        {
            double unclipped = HorizontalValueAxis.CalculateUnclippedPosition(value);
            return Origo.X + unclipped;
        }

        #endregion

        #region AxisPlotSpace Interface: Vertical value axis

        double IVerticalValueAxisPlotSpace.GetValueFromPosition(double position)
        {
            // Page Y grows downward, so origo minus the position gives the upward offset; the same
            // sign flip appears in the vertical methods below.
            double unclipped = Origo.Y - position;
            return VerticalValueAxis.GetValueFromPosition(unclipped);
        }

        public ClippedPosition VerticalClippedPosition(double value)
        {
            var (clipped, clipping) = VerticalValueAxis.CalculateClippedPosition(value);
            // Clipped positions are subtracted from Origo.Y so that larger values are drawn
            // higher.
            return new ClippedPosition(Origo.Y - clipped, clipping);
        }
        public ClippingLocation VerticalClippingLocation(double value)
        {
            return VerticalValueAxis.CalculateClippingLocation(value);
        }

        public double VerticalUnclippedPosition(double value)
        {
            double unclipped = VerticalValueAxis.CalculateUnclippedPosition(value);
            return Origo.Y - unclipped;
        }

        #endregion
    }
}
