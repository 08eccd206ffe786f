/*
 * Places value-jump markers between two categories of a vertical categorical chart, where values
 * run along x and categories occupy rows, and reports the space those markers need.
 * CreateArrangeData takes each endpoint's y from the middle of its row and its x from just past
 * the end of its stack. It puts the jump line at one x offset that clears the longest stack
 * between the two categories, and ValueJumpModule builds the map elements from that data.
 * ArrangeCluster aims every jump at one shared target category, while Arrange handles a single
 * jump.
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
    public sealed class StackedValueJumpVerticalComponent : IAuxiliaryComponentVertical<StackedValueJumpAuxiliary>
    {
        /// <summary>
        /// Single shared instance; there is no instance state, and the private constructor prevents
        /// other instances.
        /// </summary>
        public static readonly StackedValueJumpVerticalComponent Instance
            = new StackedValueJumpVerticalComponent();

        private StackedValueJumpVerticalComponent()
        {

        }

        /// <summary>
        /// Distance from origo to the jump line: the largest unclipped value position of any
        /// category with an index between the two indices, inclusive and in either order, plus 4.
        /// An empty range gives 4.
        /// </summary>
        private static double CalculateOffset(PlotVectorVertical vector, IValueAxis axis,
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
        /// Endpoint x for a category: 4 units past the end of its stack, but never left of the
        /// bounds.
        /// </summary>
        private double CalculatePositionX(Category category, ICategoricalPlotSpace space)
        {
            double maxPosition = space.ValueUnclippedPosition(space.ValueAxis.Coerce(category.CalculateMaximumValue()));
            return Math.Max(maxPosition + 4, space.Bounds.Left);
        }

        /// <summary>
        /// Returns null when either category is absent. A non-null toCategory replaces the jump's
        /// own target.
        /// </summary>
        private ValueJumpArrangeData? CreateArrangeData(StackedValueJumpAuxiliary auxiliary, PlotVectorVertical vector,
            ICategoricalPlotSpace space, IMatrixInfoProvider info, Category? toCategory = null)
        {
            var fromCategory = vector.Categories.FirstOrDefault(x => x.Index == auxiliary.FromCategoryIndex);
            toCategory ??= vector.Categories.FirstOrDefault(x => x.Index == auxiliary.ToCategoryIndex);
            if (fromCategory is null || toCategory == null)
            {
                return null;
            }
            // The offset distance is added to origo's x to place the line.
            double offset = space.Origo.X + CalculateOffset(vector, space.ValueAxis, fromCategory.Index, toCategory.Index);
            // Row extents come from the matrix info, and each endpoint sits at the middle of its
            // row. Example: a row from 100 to 140 gives 120.
            double position1 = (info.GetRowTop(fromCategory.Index) + info.GetRowBottom(fromCategory.Index)) / 2;
            double position2 = (info.GetRowTop(toCategory.Index) + info.GetRowBottom(toCategory.Index)) / 2;
            double left = CalculatePositionX(fromCategory, space);
            double right = CalculatePositionX(toCategory, space);
            var location1 = new Point(left, position1);
            var location2 = new Point(right, position2);
            return ValueJumpArrangeData.Create(auxiliary, location1, location2, offset, ChartDirection.Vertical);
        }

        public IPlotArrangeMap ArrangeCluster(IEnumerable<IPlotAuxiliary> auxiliaries, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
        {
            var space = vectorPackage.Space as ICategoricalPlotSpace;
            if (space == null)
            {
                return arrangeMap;
            }
            var vector = vectorPackage.PlotVector as PlotVectorVertical;
            if (vector is null)
            {
                return arrangeMap;
            }
            // Memoize keeps First and Select from enumerating the filter twice.
            var valueJumps = auxiliaries.OfType<StackedValueJumpAuxiliary>().Memoize();
            // All jumps share the first jump's target category, so at least one
            // StackedValueJumpAuxiliary is needed. If that category is not found, each jump uses
            // its own target, and ExceptNulls drops jumps whose categories are missing.
            var toCategory = vector.Categories.FirstOrDefault(x => x.Index == valueJumps.First().ToCategoryIndex);
            var arrangeDatas = valueJumps
                .Select(x => CreateArrangeData(x, vector, space, plotPackage.Info, toCategory))
                .ExceptNulls();
            arrangeMap = ValueJumpModule.ArrangeVertical(arrangeMap, arrangeDatas, true);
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
            var vector = vectorPackage.PlotVector as PlotVectorVertical;
            if (vector is null)
            {
                return arrangeMap;
            }
            var arrangeData = CreateArrangeData(auxiliary, vector, space, plotPackage.Info);
            if (arrangeData is null)
            {
                return arrangeMap;
            }

            arrangeMap = ValueJumpModule.ArrangeVertical(arrangeMap, arrangeData);
            return arrangeMap;
        }

        /// <summary>
        /// Reserves the line offset plus the jump label's width in the third slot of SpacingData.
        /// No arrow head length is added here.
        /// </summary>
        public SpacingData MeasureSpacing(StackedValueJumpAuxiliary auxiliary, PlotVectorVertical vector, IValueAxis axis)
        {
            double offset = CalculateOffset(vector, axis, auxiliary.FromCategoryIndex, auxiliary.ToCategoryIndex);
            double labelHeight = auxiliary.Label?.Size.Width ?? 0;
            return new SpacingData(0, 0, offset + labelHeight, 0);
        }
    }
}
