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
    /// top (minimum) to bottom (maximum) and whose value axis accepts values from left
    /// (minimum) to right (maximum).
    /// </summary>
    public sealed class VerticalCategoricalPlotSpace : ICategoricalPlotSpace, IHorizontalValueAxisPlotSpace
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VerticalCategoricalPlotSpace"/> class.
        /// </summary>
        /// <param name="bounds">A rectangle describing the occupied space.</param>
        /// <param name="origo">The zero point of the space.</param>
        /// <param name="valueAxis">A value axis to represent the plotted values.</param>
        /// <param name="categoryAxis">A category axis to represent the plotted categories.</param>
        /// <param name="auxiliarySpacing">Spacing before and after the outer plots iso the auxiliary shapes.</param>
        /// <param name="growthDirection">A vector describing the growth direction of the plot space.</param>
        public VerticalCategoricalPlotSpace(Rectangle bounds, Point origo, IValueAxis valueAxis, ICategoryAxis categoryAxis, AuxiliarySpacing auxiliarySpacing, Vector growthDirection)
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
        public IValueAxis HorizontalValueAxis => ValueAxis;

        /// <inheritdoc />
        public Point Origo { get; }

        /// <inheritdoc />
        public IValueAxis ValueAxis { get; }

        /// <inheritdoc />
        public IEnumerable<Tick> GetCategoryGridlines()
        {
            // Category positions are used as given unless the axis is a value category axis.
            var ticks = CategoryAxis
                .GetGridlines()
                .Select(x => new Tick(x.Value, x.Position));

            // Value category axes are offset by Origo.Y and scaled by the vertical growth
            // direction.
            if (CategoryAxis is ValueCategoryAxis)
                ticks = ticks.Select(x => new Tick(x.Value, Origo.Y + x.Position * GrowthDirection.Y));

            return ticks;
        }

        /// <inheritdoc />
        public Point GetPageRelativePositionFromVirtualPosition(Point virtualPosition)
        {
            // The category index comes from Y, so a fractional Y snaps to the nearest category.
            var virtualMinorIndex = Math.Round(virtualPosition.Y);

            var x = Origo.X + ValueAxis.CalculateUnclippedPosition(virtualPosition.X) * GrowthDirection.X;
            // An unknown category index gives a Y of 0, because GetValueOrDefault replaces null.
            var y = CategoryAxis.GetPosition((int)virtualMinorIndex).GetValueOrDefault() * GrowthDirection.Y;

            return new Point(x, y);
        }

        /// <inheritdoc />
        public double GetValueFromPosition(double position)
        {
            var unclipped = position - Origo.X;
            // The growth direction flips the resulting value, not the position passed to the axis.
            return ValueAxis.GetValueFromPosition(unclipped) * GrowthDirection.X;
        }

        /// <inheritdoc />
        public IEnumerable<Tick> GetValueGridlines()
        {
            return ValueAxis.GetGridlines().Select(x => new Tick(x.Value, Origo.X + x.Position * GrowthDirection.X));
        }

        /// <inheritdoc />
        public Point GetVirtualPositionFromPageRelativePosition(Point pageObjectRelativePosition)
        {
            var r = pageObjectRelativePosition - Origo;
            var x = ValueAxis.GetValueFromPosition(r.X);
            // The result is divided by Bounds.Height, so a zero height gives infinity or NaN.
            var y = CategoryAxis.GetValueFromPosition(Origo.Y + r.Y) / Bounds.Height;
            return new Point(x, y);
        }

        /// <inheritdoc />
        public ClippedPosition HorizontalClippedPosition(double value) => ValueClippedPosition(value);

        /// <inheritdoc />
        public ClippedPosition ValueClippedPosition(double value)
        {
            var (clipped, clipping) = ValueAxis.CalculateClippedPosition(value);
            // The value axis runs along X in this space, so Origo.X is the offset.
            return new ClippedPosition(Origo.X + clipped * GrowthDirection.X, clipping);
        }

        /// <inheritdoc />
        public double ValueUnclippedPosition(double value)
        {
            var unclipped = ValueAxis.CalculateUnclippedPosition(value);
            return Origo.X + unclipped * GrowthDirection.X;
        }
    }
}
