/*
 * Places the connector line for a clustered CAGR auxiliary on a horizontal categorical plot, and
 * reports how much vertical room it needs. Arrange checks the space, the vector and both
 * categories, and on a continuous category axis also checks that neither category is clipped. It
 * then takes one of two paths: LegacyArrange derives heights from the value axis through
 * ClusteredCagrModule, while the map-based path reads the line plot's points, which must already
 * be in the arrange map. Both paths pass the endpoints and roots through
 * CagrArrangeModule.ArrangeRoots and add one CagrLineMapElement to the map they return.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents
{
    public sealed class LineCagrHorizontalComponent : IAuxiliaryComponentHorizontal<ClusteredCagrAuxiliary>
    {
        /// <summary>
        /// The class has no fields, so this one instance can be shared by every caller.
        /// </summary>
        public static readonly LineCagrHorizontalComponent Instance = new();

        /// <summary>
        /// Takes x from the category axis positions of the two categories, and y from offsets
        /// measured upward from Origo.Y, so the result does not depend on any points already in the
        /// arrange map.
        /// </summary>
        private IPlotArrangeMap LegacyArrange(ICategoricalPlotSpace space, IPlotArrangeMap arrangeMap,
            PlotVectorHorizontal vector, Category fromCategory, Category toCategory, ClusteredCagrAuxiliary auxiliary)
        {
            ICategoryAxis categoryAxis = space.CategoryAxis;
            double pointTwo = categoryAxis.GetCategoryPosition(fromCategory);
            double pointThree = categoryAxis.GetCategoryPosition(toCategory);

            (double AuxiliaryStart, double AuxiliaryEnd, double FirstRootOffset, double SecondRootOffset)
                = ClusteredCagrModule.LegacyCalculateCagrOffset(vector, space.ValueAxis, auxiliary);

            double secondPointY = (space.Origo.Y - AuxiliaryStart);
            // For example, with Origo.Y 300, AuxiliaryStart 40 and AuxiliaryEnd 10, secondPointY
            // is 260 and thirdPointY is 250. The third point sits AuxiliaryEnd above the second
            // point.
            double thirdPointY = (-AuxiliaryEnd + space.Origo.Y - AuxiliaryStart);

            // Calculate down-points y-value (x-value is given by the category coordinates,)
            Point secondPoint = new(pointTwo, secondPointY);
            Point thirdPoint = new(pointThree, thirdPointY);

            // Calculate root y-value with Root1Offset and Root2Offset (x-value is same as End- and StartPoints x-coordinate,)
            Point firstRoot = new(secondPoint.X, space.Origo.Y - FirstRootOffset);
            // Each root has the same x as the point it hangs from, and its y is set by its own
            // offset from the origin.
            Point secondRoot = new(thirdPoint.X, space.Origo.Y - SecondRootOffset);

            (secondPoint, thirdPoint, arrangeMap) = CagrArrangeModule.ArrangeRoots(
                                      auxiliary, arrangeMap, secondPoint, thirdPoint, firstRoot, secondRoot,
                                      vector.ChartDirection);

            new Rectangle(secondPoint, thirdPoint);

            new Vector(thirdPoint.X - secondPoint.X, 0).Normalized();
            // ArrangeRoots may move the points and returns a new map, so the element and the Add
            // call below use the values it returned, not the ones built above.
            CagrLineMapElement element = CagrLineMapElement.Create(secondPoint, thirdPoint, auxiliary);
            return arrangeMap.Add(element);
        }

        /// <summary>
        /// Any failed check below returns the incoming map unchanged, so nothing is drawn for that
        /// auxiliary.
        /// </summary>
        public IPlotArrangeMap Arrange(
            ClusteredCagrAuxiliary auxiliary,
            PlotArrangePackage plotPackage,
            PlotVectorArrangePackage vectorPackage,
            IPlotArrangeMap arrangeMap)
        {
            if (vectorPackage.Space is not ICategoricalPlotSpace space)
                return arrangeMap;
            if (vectorPackage.PlotVector is not PlotVectorHorizontal vector)
                return arrangeMap;

            Category? firstCategory = vector.Categories.FirstOrDefault(x => x.Index == auxiliary.FromCategoryIndex);
            Category? secondCategory = vector.Categories.FirstOrDefault(x => x.Index == auxiliary.ToCategoryIndex);
            // Categories are matched by Index, not by list position, so an index missing from the
            // vector skips the auxiliary.
            if (firstCategory is null || secondCategory is null)
                return arrangeMap;

            // We don't have to change categorical position anymore when the data it use as reference for vertical position also is out of scope!
            if (space.CategoryAxis is IContinuousCategoryAxis continuousCategoryAxis)
            {
                ClippingLocation? firstCategoryClippingLocation = continuousCategoryAxis.GetUnclippedPosition(firstCategory.Index)?.ClippingLocation;
                ClippingLocation? secondCategoryClippingLocation = continuousCategoryAxis.GetUnclippedPosition(secondCategory.Index)?.ClippingLocation;
                // A null unclipped position yields a null location, which also differs from None,
                // so a category without a position is skipped as well.
                if (firstCategoryClippingLocation != ClippingLocation.None || secondCategoryClippingLocation != ClippingLocation.None)
                    return arrangeMap;
            }

            if (!auxiliary.ArrangeMapBasedCagrPosition)
                return LegacyArrange(space, arrangeMap, vector, firstCategory, secondCategory, auxiliary);

            // Only the first LinePlotMapElement in the map is used. If the line plot has not been
            // arranged yet, the auxiliary is skipped.
            LinePlotMapElement? linePlotMapElement = arrangeMap.OfType<LinePlotMapElement>().FirstOrDefault();
            if (linePlotMapElement is null)
                return arrangeMap;

            // The categories are queried three times below: two point lookups and the top-point
            // projection.
            IBuffer<CategoryData<LinePoint>> categories = linePlotMapElement.ValuePoints.Categories.Memoize();
            // Finds the data point by category index and then by series index. A miss at either
            // step gives null.
            Point? firstDataPointLocation = categories.FirstOrDefault(x => x.CategoryIndex == auxiliary.FromCategoryIndex)
                ?.Values.FirstOrDefault(x => x.SeriesIndex == auxiliary.FromSeriesIndex)?.Location;

            Point? secondDataPointLocation = categories.FirstOrDefault(x => x.CategoryIndex == auxiliary.ToCategoryIndex)
                ?.Values.FirstOrDefault(x => x.SeriesIndex == auxiliary.ToSeriesIndex)?.Location;

            if (firstDataPointLocation is null || secondDataPointLocation is null)
                return arrangeMap;

            // For each category, takes the point with the smallest Y, using the first one on a
            // tie, keyed by category index. Categories with no points are left out. Each category
            // index must occur only once, because Add does not accept a key that is already
            // present with a different value.
            ImmutableDictionary<int, Point> topPoints = categories.Select(x => (x.CategoryIndex,
                    (x.Values.MinByWithTies(a => a.Location.Y)).FirstOrDefault()?.Location))
                .Aggregate(ImmutableDictionary<int, Point>.Empty, (a, x) => x.Item2 is {} value ? a.Add(x.Item1, value) : a);

            (Point from, Point to) = firstDataPointLocation.Value.X < secondDataPointLocation.Value.X
                ? (firstDataPointLocation.Value, secondDataPointLocation.Value)
                : (secondDataPointLocation.Value, firstDataPointLocation.Value);

            // The endpoints are ordered by X first, so the inclusive range filter works whichever
            // data point is further left. Only top points lying between the two endpoints affect
            // the push-up amount.
            double pushup = CagrArrangeModule.HorizontalCalculatePushupPoint(topPoints.Values.Where(x => x.X >= from.X && x.X <= to.X),
                from, to);

            Point point1 = new(firstDataPointLocation.Value.X, firstDataPointLocation.Value.Y + pushup);
            Point point2 = new(secondDataPointLocation.Value.X, secondDataPointLocation.Value.Y + pushup);
            Point point3 = new(point1.X, firstDataPointLocation.Value.Y);
            // Points 1 and 2 are the data points shifted by pushup, and points 3 and 4 stay on the
            // data points as roots. For example, a data Y of 200 with a pushup of -30 gives
            // point1.Y 170 and point3.Y 200.
            Point point4 = new(point2.X, secondDataPointLocation.Value.Y);
            (point1, point2, arrangeMap) = CagrArrangeModule.ArrangeRoots(auxiliary, arrangeMap, point1, point2, point3, point4,
                vector.ChartDirection);

            Rectangle.From(point1, point2);
            new Vector(point2.X - point1.X, 0).Normalized();
            CagrLineMapElement element = CagrLineMapElement.Create(point1, point2, auxiliary);
            arrangeMap = arrangeMap.Add(element);

            return arrangeMap;
        }

        /// <summary>
        /// Reserves room in the second SpacingData slot: the clustered offset plus the label
        /// height, or 0 when there is no label. For example, an offset of 24 and a label 12 high
        /// give 36.
        /// </summary>
        public SpacingData CalculateSpacing(ClusteredCagrAuxiliary auxiliary, PlotVectorHorizontal vector, IValueAxis axis)
        {
            double auxiliaryHeight = AuxiliaryModule.CalculateClusteredOffset(vector, axis, auxiliary);
            double labelHeight = auxiliary.Label?.Size.Height ?? 0;
            return new(0, auxiliaryHeight + labelHeight, 0, 0);
        }

        /// <summary>
        /// Returns the same result as CalculateSpacing for the same inputs.
        /// </summary>
        public SpacingData Measure(ClusteredCagrAuxiliary auxiliary, PlotVectorHorizontal vector, IValueAxis axis)
        {
                double clusteredOffset = AuxiliaryModule.CalculateClusteredOffset(vector, axis, auxiliary);
                double labelHeight = auxiliary.Label?.Size.Height ?? 0;
                return new(0, clusteredOffset + labelHeight, 0, 0);
        }
    }
}
