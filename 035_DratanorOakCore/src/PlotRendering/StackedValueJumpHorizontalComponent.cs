/*
 * Places value-jump markers between two categories of a horizontal categorical chart and reports
 * the space those markers need. A marker can be placed on its own or as part of a cluster that
 * shares one target category. For each jump, CreateArrangeData finds the two categories, takes
 * their x positions from the category axis and their y positions from the tops of their stacks,
 * and computes one line offset that clears the tallest stack between them. ValueJumpModule then
 * turns that data into map elements. CalculateSpacing uses the same offset calculation, so the
 * reserved space matches what arranging draws.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Grunt.Chromatics;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed class StackedValueJumpHorizontalComponent : IAuxiliaryComponentHorizontal<StackedValueJumpAuxiliary>
    {
        /// <summary>
        /// Single shared instance. The class has no instance state, so one object can serve every
        /// chart, and the private constructor allows no others.
        /// </summary>
        public static readonly StackedValueJumpHorizontalComponent Instance
            = new StackedValueJumpHorizontalComponent();

        private StackedValueJumpHorizontalComponent()
        {

        }

        /// <summary>
        /// Distance from origo to a jump's line: the highest unclipped value position of any
        /// category whose index lies between the two indices, inclusive and in either order, plus a
        /// 4-unit gap. With no category in range, DefaultIfEmpty gives 0, so the result is 4.
        /// Example: stack tops at 30 and 55 give 59.
        /// </summary>
        private static double CalculateOffset(ICategoricalPlotVector vector, IValueAxis axis,
            int fromCategory, int toCategory)
        {
            int smallestIndex = Math.Min(fromCategory, toCategory);
            int largestIndex = Math.Max(fromCategory, toCategory);
            double largestPosition
                = vector.Categories.Where(category => category.Index >= smallestIndex && category.Index <= largestIndex)
                        .Select(category => axis.CalculateUnclippedPosition(axis.Coerce(category.CalculateMaximumValue())))
                        .DefaultIfEmpty(0)
                        .Max();
            double offset = largestPosition + 4;
            return offset;
        }

        /// <summary>
        /// Variant for horizontal vectors that also clears the total label of the tallest stack:
        /// the top position plus that label's height plus 4 + 5. Example: a top at 55 with a
        /// 12-high label gives 76. Unlike the other overload, an empty range yields 0.
        /// </summary>
        private static double CalculateOffset(PlotVectorHorizontal vector, IValueAxis axis,
            int fromCategory, int toCategory)
        {
            int smallestIndex = Math.Min(fromCategory, toCategory);
            int largestIndex = Math.Max(fromCategory, toCategory);
            double offset;
            var maxResult
                = vector.Categories.Where(category => category.Index >= smallestIndex && category.Index <= largestIndex)
                        .Select(x => (Category: x, Position: axis.CalculateUnclippedPosition(axis.Coerce(x.CalculateMaximumValue()))))
                        .MaxByFast(category => category.Position)
                        .FirstOrDefault();

            // A default tuple has a null Category, which marks an empty range.
            if (maxResult.Category is null)
            {
                return 0;
            }
            double largestPosition = maxResult.Position;
            double labelHeight = 0;
            // Only a stacked category that has a positive total label adds height; any other
            // category adds none.
            if (maxResult.Category is CategoryStacked stacked && stacked.PositiveTotalChartLabel != null)
            {
                labelHeight = stacked.PositiveTotalChartLabel.Size.Height;
            }

            offset = largestPosition + labelHeight + 4 + 5;

            return offset;
        }

        /// <summary>
        /// Returns the category-axis x positions of the two categories. If either position is
        /// missing or clipped, it returns a pair of nulls, and the jump is skipped.
        /// </summary>
        private (double? X1, double? X2) CalculatePositionX(ICategoryAxis catAxis, int fromCategoryIndex, int toCategoryIndex)
        {
            var fromPosition = catAxis.GetUnclippedPosition(fromCategoryIndex);
            var toPosition = catAxis.GetUnclippedPosition(toCategoryIndex);
            if (fromPosition == null || toPosition == null || fromPosition.ClippingLocation != ClippingLocation.None
                || toPosition.ClippingLocation != ClippingLocation.None)
            {
                return (null, null);
            }
            double position1 = fromPosition.Position;
            double position2 = toPosition.Position;
            // On a Mekko axis, each x is the midpoint between the category's own position and the
            // next category's position. A missing next position counts as 0. Example: 10 and 30
            // give 20.
            if (catAxis is MekkoCategoryAxis)
            {
                double fromPosition2 = catAxis.GetPosition(fromCategoryIndex + 1) ?? 0;
                double toPosition2 = catAxis.GetPosition(toCategoryIndex + 1) ?? 0;
                return ((position1 + fromPosition2) / 2, (position2 + toPosition2) / 2);
            }
            return (position1, position2);
        }

        /// <summary>
        /// Endpoint y for a category: 4 units short of the top of its stack, but never past the
        /// bottom edge of the bounds.
        /// </summary>
        private double CalculatePositionY(Category category, ICategoricalPlotSpace space)
        {
            double maxPosition = space.ValueUnclippedPosition(space.ValueAxis.Coerce(category.CalculateMaximumValue()));
            return Math.Min(maxPosition - 4, space.Bounds.Bottom);
        }

        /// <summary>
        /// Builds the layout input for one jump, or returns null when either category is absent or
        /// off-axis. toCategory lets ArrangeCluster impose a shared target. When it is null, the
        /// jump's own ToCategoryIndex is looked up.
        /// </summary>
        private ValueJumpArrangeData? CreateArrangeData(StackedValueJumpAuxiliary auxiliary, ICategoricalPlotVector vector,
            ICategoricalPlotSpace space, Category? toCategory = null)
        {
            var fromCategory = vector.Categories.FirstOrDefault(x => x.Index == auxiliary.FromCategoryIndex);
            toCategory ??= vector.Categories.FirstOrDefault(x => x.Index == auxiliary.ToCategoryIndex);
            if (fromCategory == null || toCategory == null)
            {
                return null;
            }
            var axisPosition = CalculatePositionX(space.CategoryAxis, fromCategory.Index, toCategory.Index);
            if (axisPosition.X1 == null || axisPosition.X2 == null)
            {
                return null;
            }
            // The offset distance becomes a y coordinate by being subtracted from origo. The
            // overload is chosen by runtime type, so only horizontal vectors account for the total
            // label.
            double offset = space.Origo.Y - (vector is PlotVectorHorizontal horizontalVector
                ? CalculateOffset(horizontalVector, space.ValueAxis, fromCategory.Index, toCategory.Index)
                : CalculateOffset(vector, space.ValueAxis, fromCategory.Index, toCategory.Index));
            double position1 = CalculatePositionY(fromCategory, space);
            double position2 = CalculatePositionY(toCategory, space);
            var location1 = new Point(axisPosition.X1.Value, position1);
            var location2 = new Point(axisPosition.X2.Value, position2);
            return ValueJumpArrangeData.Create(auxiliary, location1, location2, offset, ChartDirection.Horizontal);
        }

        public IPlotArrangeMap ArrangeCluster(IEnumerable<IPlotAuxiliary> auxiliaries, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
        {
            // Spaces that are not categorical, and vectors other than PlotVectorHorizontal, leave
            // the map unchanged.
            var space = vectorPackage.Space as ICategoricalPlotSpace;
            if (space == null)
            {
                return arrangeMap;
            }
            var vector = vectorPackage.PlotVector as PlotVectorHorizontal;
            if (vector is null)
            {
                return arrangeMap;
            }
            // Memoize stops the filtered sequence from being enumerated again by First and by
            // Select.
            var valueJumps = auxiliaries.OfType<StackedValueJumpAuxiliary>().Memoize();
            // Every jump in the cluster aims at the first jump's target category, so the cluster
            // needs at least one StackedValueJumpAuxiliary. If that category is not found, each
            // jump falls back to its own target.
            var toCategory = vector.Categories.FirstOrDefault(x => x.Index == valueJumps.First().ToCategoryIndex);
            // ExceptNulls drops jumps whose categories are missing or clipped instead of
            // abandoning the whole cluster.
            var arrangeDatas = valueJumps
                .Select(x => CreateArrangeData(x, vector, space, toCategory))
                .ExceptNulls();
            arrangeMap = ValueJumpModule.ArrangeHorizontal(arrangeMap, arrangeDatas, true);
            return arrangeMap;
        }

        public IPlotArrangeMap Arrange(StackedValueJumpAuxiliary auxiliary, PlotArrangePackage plotPackage,
            PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
        {
            var space = vectorPackage.Space as ICategoricalPlotSpace;
            if (space == null)
            {
                return arrangeMap;
            }
            // Unlike ArrangeCluster, any categorical vector is accepted here, and for vectors other
            // than PlotVectorHorizontal the offset uses the overload without the total label.
            var vector = vectorPackage.PlotVector as ICategoricalPlotVector;
            if (vector is null)
            {
                return arrangeMap;
            }
            var arrangeData = CreateArrangeData(auxiliary, vector, space);
            if (arrangeData is null)
            {
                return arrangeMap;
            }

            arrangeMap = ValueJumpModule.ArrangeHorizontal(arrangeMap, arrangeData);
            return arrangeMap;
        }

        /// <summary>
        /// Space to reserve for one jump, held in the second slot of SpacingData. It is the line
        /// offset from origo, plus the jump label's height, plus the arrow head length for the line
        /// thickness. The offset comes from the overload that includes the stacked total label.
        /// </summary>
        public SpacingData CalculateSpacing(StackedValueJumpAuxiliary auxiliary, PlotVectorHorizontal vector, IValueAxis axis)
        {
            double offset = CalculateOffset(vector, axis, auxiliary.FromCategoryIndex, auxiliary.ToCategoryIndex);
            double labelHeight = auxiliary.Label?.Size.Height ?? 0;
            double arrowHeadHeight = ArrowModule.CalculateArrowHeadLength(auxiliary.LineThickness);
            return new SpacingData(0, offset + labelHeight + arrowHeadHeight, 0, 0);
        }
    }
}
