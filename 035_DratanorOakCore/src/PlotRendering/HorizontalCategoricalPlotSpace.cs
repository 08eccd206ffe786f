using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    /// Represents a categorical plot space whose category axis accepts categories from
    /// left (minimum) to right (maximum) and whose value axis accepts values from bottom
    /// (minimum) to top (maximum).
    /// </summary>
    public sealed class HorizontalCategoricalPlotSpace : ICategoricalPlotSpace, IVerticalValueAxisPlotSpace
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HorizontalCategoricalPlotSpace"/> class.
        /// </summary>
        /// <param name="bounds">A rectangle describing the occupied space.</param>
        /// <param name="origo">The zero point of the space.</param>
        /// <param name="valueAxis">A value axis to represent the plotted values.</param>
        /// <param name="categoryAxis">A category axis to represent the plotted categories.</param>
        /// <param name="auxiliarySpacing">Spacing before and after the outer plots iso the auxiliary shapes.</param>
        /// <param name="growthDirection">The direction in which the plot space grows.</param>
        public HorizontalCategoricalPlotSpace(Rectangle bounds, Point origo, IValueAxis valueAxis, ICategoryAxis categoryAxis, AuxiliarySpacing auxiliarySpacing, Vector growthDirection)
        {
            Bounds = bounds;
            Origo = origo;
            ValueAxis = valueAxis;
            CategoryAxis = categoryAxis;
            AuxiliarySpacing = auxiliarySpacing;
            GrowthDirection = growthDirection;
        }

        /// <inheritdoc />
        public AuxiliarySpacing AuxiliarySpacing { get; }

        /// <inheritdoc />
        public Rectangle Bounds { get; }

        /// <inheritdoc />
        public ICategoryAxis CategoryAxis { get; }

        /// <inheritdoc />
        public Vector GrowthDirection { get; }

        /// <inheritdoc />
        public Point Origo { get; }

        /// <inheritdoc />
        public IValueAxis ValueAxis { get; }

        /// <inheritdoc />
        public IValueAxis VerticalValueAxis => ValueAxis;

        /// <inheritdoc />
        public IEnumerable<Tick> GetCategoryGridlines()
        {
            // Category gridline positions are scaled by the growth direction, so a negative X
            // flips them.
            var ticks = CategoryAxis
                .GetGridlines()
                .Select(x => new Tick(x.Value, x.Position * GrowthDirection.X));

            // Only value category axes are offset by Origo.X; other category axes keep positions
            // relative to the axis.
            if (CategoryAxis is ValueCategoryAxis)
                ticks = ticks.Select(x => new Tick(x.Value, Origo.X + x.Position));

            return ticks;
        }

        /// <inheritdoc />
        public Point GetPageRelativePositionFromVirtualPosition(Point virtualPosition)
        {
            double? x, y;

            // Each category axis kind reads the virtual X differently: as a rounded, clamped
            // index, as an OLE Automation date, or as a plain value.
            switch (CategoryAxis)
            {
                case CategoryAxis c:
                    // A virtual X of 2.5 rounds to 2 under banker's rounding before the index is
                    // clamped.
                    x = c.GetClampedPosition((int)Math.Round(virtualPosition.X));
                    break;
                case DateCategoryAxis d:
                    x = d.GetPosition(DateTime.FromOADate(virtualPosition.X));
                    break;
                case ValueCategoryAxis v:
                    x = v.GetPositionFromValue(virtualPosition.X);
                    break;
                default:
                    // An unknown axis kind gives null, which GetValueOrDefault below turns into 0.
                    x = default;
                    break;
            }

            // Unlike Y, the category position is not offset by Origo.X.
            x = x.GetValueOrDefault() * GrowthDirection.X;
            // Y is left unclipped, so values outside the axis range can fall outside Bounds.
            y = Origo.Y + ValueAxis.CalculateUnclippedPosition(virtualPosition.Y) * GrowthDirection.Y;
            return new Point(x.Value, y.Value);
        }

        /// <inheritdoc />
        public double GetValueFromPosition(double position)
        {
            // The inverse of ValueUnclippedPosition: Origo.Y is subtracted first, as in
            // GetVirtualPositionFromPageRelativePosition.
            var unclipped = (position - Origo.Y) * GrowthDirection.Y;
            return ValueAxis.GetValueFromPosition(unclipped);
        }

        /// <inheritdoc />
        public IEnumerable<Tick> GetValueGridlines()
        {
            return ValueAxis.GetGridlines().Select(x => new Tick(x.Value, Origo.Y + (x.Position * GrowthDirection.Y)));
        }

        /// <inheritdoc />
        public Point GetVirtualPositionFromPageRelativePosition(Point pageObjectRelativePosition)
        {
            var r = pageObjectRelativePosition - Origo;
            // The growth direction is applied to the value after conversion, not to the position
            // before it.
            var x = CategoryAxis.GetValueFromPosition(r.X) * GrowthDirection.X;
            var y = ValueAxis.GetValueFromPosition(r.Y * GrowthDirection.Y);
            return new Point(x, y);
        }

        /// <inheritdoc />
        public ClippedPosition ValueClippedPosition(double value)
        {
            // The clipping flag is passed through unchanged, and only the position is moved into
            // page space.
            var (clipped, clipping) = ValueAxis.CalculateClippedPosition(value);
            return new ClippedPosition(Origo.Y + clipped * GrowthDirection.Y, clipping);
        }

        /// <inheritdoc />
        public double ValueUnclippedPosition(double value)
        {
            var unclipped = ValueAxis.CalculateUnclippedPosition(value);
            return Origo.Y + unclipped * GrowthDirection.Y;
        }

        /// <inheritdoc />
        public ClippedPosition VerticalClippedPosition(double value) => ValueClippedPosition(value);
    }
}
