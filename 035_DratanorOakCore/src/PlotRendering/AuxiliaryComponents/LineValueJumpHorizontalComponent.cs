/*
 * Places value-jump markers between two data points on a horizontal line plot and reports the room
 * they need. CreateArrangeData turns one auxiliary into a ValueJumpArrangeData with two parts: a
 * bar height set above the tallest category in the index range, and two end points just above the
 * from and to values. It returns null when a category, a series value or a category position is
 * missing, or when a position is clipped. Arrange handles a single auxiliary, while ArrangeCluster
 * builds data for a whole group and hands every item to ValueJumpModule.ArrangeHorizontal in one
 * call. CalculateSpacing and Measure both report CalculateOffset plus the label height.
 */
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents
{
    public sealed class LineValueJumpHorizontalComponent : IAuxiliaryComponentHorizontal<LineValueJumpAuxiliary>
    {
        public static readonly LineValueJumpHorizontalComponent Instance = new();
        /// <summary>
        /// The gap added above the tallest value and above each endpoint.
        /// </summary>
        private const double c_margin = 4d;
        private const double c_minLegHeight = 10d;
        private const double c_plateauHeight = 16d;

        /// <summary>
        /// The order of the indices does not matter, because the min and max bound an inclusive
        /// range. Each category maximum is coerced to the axis before it is positioned. For
        /// example, positions of 50, 80 and 65 give 84. With no category in range the result is the
        /// margin alone, 4.
        /// </summary>
        private static double CalculateOffset(PlotVectorHorizontal vector, IValueAxis axis, int fromCategory, int toCategory)
        {
            int smallestIndex = Math.Min(fromCategory, toCategory);
            int largestIndex = Math.Max(fromCategory, toCategory);
            double offset = vector.Categories.Where(category => category.Index >= smallestIndex
                && category.Index <= largestIndex)
                .Select(category => axis.CalculateUnclippedPosition(axis.Coerce(category.CalculateMaximumValue()))).DefaultIfEmpty(0).Max() + c_margin;
            return offset;
        }

        private ValueJumpArrangeData? CreateArrangeData(LineValueJumpAuxiliary auxiliary, PlotVectorHorizontal vector,
            ICategoricalPlotSpace space, IPlotArrangeMap arrangeMap)
        {
            Category? fromCategory = vector.Categories.FirstOrDefault(x => x.Index == auxiliary.FromCategoryIndex);
            Category? toCategory = vector.Categories.FirstOrDefault(x => x.Index == auxiliary.ToCategoryIndex);
            if (fromCategory is null || toCategory is null)
                return null;

            IValueAxis valueAxis = space.ValueAxis;
            ICategoryAxis categoryAxis = space.CategoryAxis;
            // Every endpoint shares this y, placed the full offset above the origin.
            double y = space.Origo.Y - CalculateOffset(vector, valueAxis, fromCategory.Index, toCategory.Index);

            // Calculate left and right points x-values
            var leftCategory = categoryAxis.GetUnclippedPosition(fromCategory.Index);
            var rightCategory = categoryAxis.GetUnclippedPosition(toCategory.Index);
            // Both positions must exist, and their combined clipping location must be None, so a
            // jump touching a clipped category is not drawn.
            if (leftCategory is null || rightCategory is null || (leftCategory.ClippingLocation | rightCategory.ClippingLocation) != ClippingLocation.None)
                return null;
            double leftX = leftCategory.Position;
            double rightX = rightCategory.Position;

            // Calculate left- and right point y-values with the point value origo distance substracted.
            double? fromValue = fromCategory.DataPoints.Where(p => p.SeriesIndex == auxiliary.FromSeriesIndex).Select(x => x.DataPoint).FirstOrDefault();
            if (fromValue is null)
                return null;
            double? toValue = toCategory.DataPoints.Where(p => p.SeriesIndex == auxiliary.ToSeriesIndex).Select(x => x.DataPoint).FirstOrDefault();
            if (toValue is null)
                return null;
            // Each endpoint sits c_margin above its value and is clamped to be no lower than
            // Bounds.Bottom. For example, with Origo.Y 300 and a position of 120, leftY is 176.
            double leftY = Math.Min(space.Origo.Y - valueAxis.CalculateUnclippedPosition(fromValue.Value) - c_margin, space.Bounds.Bottom);
            double rightY = Math.Min(space.Origo.Y - valueAxis.CalculateUnclippedPosition(toValue.Value) - c_margin, space.Bounds.Bottom);

            Point leftPoint = new(leftX, leftY);
            Point rightPoint = new(rightX, rightY);

            return ValueJumpArrangeData.Create(auxiliary, leftPoint, rightPoint, y, ChartDirection.Horizontal);
        }

        /// <summary>
        /// Items that are not LineValueJumpAuxiliary are ignored, and auxiliaries whose data is
        /// null are dropped. Every remaining item is built against the incoming map and arranged
        /// together in one module call.
        /// </summary>
        public IPlotArrangeMap ArrangeCluster(IEnumerable<IPlotAuxiliary> auxiliaries, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
        {
            IPlotSpace space = vectorPackage.Space;
            if (space is not ICategoricalPlotSpace categoricalPlotSpace)
                return arrangeMap;
            IPlotVector plotVector = vectorPackage.PlotVector;
            if (plotVector is not PlotVectorHorizontal plotVectorHorizontal)
                return arrangeMap;

            bool hasPlateauHeight = true;
            var arrangeItems = auxiliaries.OfType<LineValueJumpAuxiliary>().Memoize()
                .Select(x => CreateArrangeData(x, plotVectorHorizontal, categoricalPlotSpace, arrangeMap))
                .ExceptNulls<ValueJumpArrangeData>();

            arrangeMap = ValueJumpModule.ArrangeHorizontal(arrangeMap, arrangeItems, hasPlateauHeight);
            return arrangeMap;
        }

        public IPlotArrangeMap Arrange(LineValueJumpAuxiliary auxiliary, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
        {
            if (vectorPackage.Space is not ICategoricalPlotSpace categoricalPlotSpace)
                return arrangeMap;
            if (vectorPackage.PlotVector is not PlotVectorHorizontal plotVectorHorizontal)
                return arrangeMap;

            var arrangeItem = CreateArrangeData(auxiliary, plotVectorHorizontal, categoricalPlotSpace, arrangeMap);
            if (arrangeItem is null)
                return arrangeMap;

            // This overload takes only the one item and no plateau flag.
            arrangeMap = ValueJumpModule.ArrangeHorizontal(arrangeMap, arrangeItem);
            return arrangeMap;
        }

        /// <summary>
        /// Uses the same offset as the bar height in CreateArrangeData and adds the label height,
        /// or 0 when there is no label, in the second SpacingData slot.
        /// </summary>
        public SpacingData CalculateSpacing(LineValueJumpAuxiliary auxiliary, PlotVectorHorizontal vector, IValueAxis axis)
        {
            double auxiliaryHeight = CalculateOffset(vector, axis, auxiliary.FromCategoryIndex, auxiliary.ToCategoryIndex);
            double labelHeight = auxiliary.Label?.Size.Height ?? 0;
            return new(0, auxiliaryHeight + labelHeight, 0, 0);
        }

        /// <summary>
        /// Returns the same result as CalculateSpacing for the same inputs.
        /// </summary>
        public SpacingData Measure(LineValueJumpAuxiliary auxiliary, PlotVectorHorizontal vector, IValueAxis axis)
        {
            double auxiliaryHeight = CalculateOffset(vector, axis, auxiliary.FromCategoryIndex, auxiliary.ToCategoryIndex);
            double labelHeight = auxiliary.Label?.Size.Height ?? 0;
            return new(0, auxiliaryHeight + labelHeight, 0, 0);
        }
    }
}
