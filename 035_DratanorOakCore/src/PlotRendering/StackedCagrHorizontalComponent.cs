/*
 * Adds a CAGR line element to a plot arrange map for horizontal plot vectors, joining two
 * categories named by the auxiliary. Arrange checks the space, vector, categories and axis
 * clipping, then takes one of two paths. The legacy path places the ends from offsets computed by
 * StackedCagrModule, using category axis positions or column centers. The arrange-map path starts
 * from the series element with the smallest Top in each category and shifts both ends by a common
 * push-up. Both paths let CagrArrangeModule.ArrangeRoots adjust the ends and the map before the
 * line element is added.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class StackedCagrHorizontalComponent : IAuxiliaryComponentHorizontal<StackedCagrAuxiliary>
{
    /// <summary>
    /// Shared stateless instance; the constructor is private, so this is the only instance.
    /// </summary>
    public static readonly StackedCagrHorizontalComponent Instance = new();

    private StackedCagrHorizontalComponent()
    {
    }

    /// <summary>
    /// Returns the Top of each element plus one push-up segment, which CagrArrangeModule computes
    /// from the series elements whose CenterX lies in the inclusive range between the two elements'
    /// centers, whatever their order.
    /// </summary>
    public static (double FromRoot, double ToRoot) CalculatePeaks(StackedCagrAuxiliary auxiliary, ISeriesMapElement fromElement, ISeriesMapElement toElement, IEnumerable<ISeriesMapElement> seriesElements)
    {
        var fromPeak = fromElement.BoundingBox.Top;
        var toPeak = toElement.BoundingBox.Top;

        var minX = Math.Min(fromElement.BoundingBox.CenterX, toElement.BoundingBox.CenterX);
        var maxX = Math.Max(fromElement.BoundingBox.CenterX, toElement.BoundingBox.CenterX);
        var elementsBetween = seriesElements.Where(x => x.BoundingBox.CenterX >= minX && x.BoundingBox.CenterX <= maxX);

        var fromPeakPosition = new Point(fromElement.BoundingBox.CenterX, fromPeak);
        var toPeakPosition = new Point(toElement.BoundingBox.CenterX, toPeak);
        var pushUpSegment = CagrArrangeModule.HorizontalCalculatePushupSegment(elementsBetween, fromPeakPosition, toPeakPosition);

        // Adding the same segment to both ends keeps the difference between the two peaks
        // unchanged.
        return (fromPeak + pushUpSegment, toPeak + pushUpSegment);
    }

    private static (Point From, Point To) GetCagrArrangePositions(double pushUp, double slope, int fromCategoryIndex, int toCategoryIndex, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        // Only reached from LegacyArrange, which Arrange calls after the same check has already
        // succeeded.
        if (vectorPackage.Space is not ICategoricalPlotSpace space)
        {
            throw new InvalidOperationException();
        }

        return GetCagrRenderingPositions(pushUp, slope, space.Origo.Y, plotPackage.Info, fromCategoryIndex, toCategoryIndex, space.CategoryAxis, vectorPackage.PlotVector.PlotKind);
    }

    /// <summary>
    /// Returns the CAGR start and end positions before the line root push-up along CAGR slope settings has been applied.
    /// </summary>
    private static (Point From, Point To) GetCagrRenderingPositions(double pushUp, double slope, double origoY, IMatrixInfoProvider info, int fromCategoryIndex, int toCategoryIndex, ICategoryAxis categoryAxis, PlotKind plotKind)
    {
        // Area and line plots take the category axis position (0 when it has none); other plots
        // take the column midpoint, e.g. left 100 and right 140 give 120.
        var fromX = PlotRequiresFullWidth(plotKind) ? categoryAxis.GetPosition(fromCategoryIndex).GetValueOrDefault() : (info.GetColumnLeft(fromCategoryIndex) + info.GetColumnRight(fromCategoryIndex)) / 2;
        var toX = PlotRequiresFullWidth(plotKind) ? categoryAxis.GetPosition(toCategoryIndex).GetValueOrDefault() : (info.GetColumnLeft(toCategoryIndex) + info.GetColumnRight(toCategoryIndex)) / 2;

        // With origoY 400, pushUp 50 and slope 30 this gives fromY 350 and toY 320; the slope
        // offsets only the end point.
        var fromY = origoY - pushUp;
        var toY = -slope + origoY - pushUp;

        return (
            new Point(fromX, fromY),
            new Point(toX, toY)
        );
    }

    private static IPlotArrangeMap LegacyArrange(StackedCagrAuxiliary auxiliary, PlotVectorHorizontal vector, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ICategoricalPlotSpace space, IPlotArrangeMap arrangeMap, Category fromCategory, Category toCategory)
    {
        var (pushUp, slope, fromOriginalOffset, toOriginalOffset) = StackedCagrModule.LegacyCalculateCagrOffset(vector.Categories, space.ValueAxis, auxiliary);

        var (fromPoint, toPoint) = GetCagrArrangePositions(pushUp, slope, fromCategory.Index, toCategory.Index, plotPackage, vectorPackage);

        // The original points share the rendered X but place Y at the module's unshifted offsets
        // from the origin.
        var fromPointOriginal = new Point(fromPoint.X, space.Origo.Y - fromOriginalOffset);
        var toPointOriginal = new Point(toPoint.X, space.Origo.Y - toOriginalOffset);

        var (newFromPoint, newToPoint, newArrangeMap) = CagrArrangeModule.ArrangeRoots(auxiliary, arrangeMap, fromPoint, toPoint, fromPointOriginal, toPointOriginal, vector.ChartDirection);

        fromPoint = newFromPoint;
        toPoint = newToPoint;
        arrangeMap = newArrangeMap;

        var lineMapElement = CagrLineMapElement.Create(fromPoint, toPoint, auxiliary);
        // Add's result is reassigned, so the line is kept only through the returned map.
        arrangeMap = arrangeMap.Add(lineMapElement);
        return arrangeMap;
    }

    /// <summary>
    /// Area and line plots place the ends on the category axis instead of at column centers.
    /// </summary>
    private static bool PlotRequiresFullWidth(PlotKind plotKind) => plotKind == PlotKind.AreaPlot || plotKind == PlotKind.LinePlot;

    public IPlotArrangeMap Arrange(StackedCagrAuxiliary auxiliary, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
    {
        if (vectorPackage.Space is not ICategoricalPlotSpace space)
        {
            return arrangeMap;
        }

        if (vectorPackage.PlotVector is not PlotVectorHorizontal vector)
        {
            return arrangeMap;
        }

        // Takes the first category whose Index matches; a missing one ends the arrange with the
        // map unchanged.
        var fromCategory = vector.Categories.FirstOrDefault(x => x.Index == auxiliary.FromCategoryIndex);
        var toCategory = vector.Categories.FirstOrDefault(x => x.Index == auxiliary.ToCategoryIndex);

        if (fromCategory is null || toCategory is null)
        {
            return arrangeMap;
        }

        if (space.CategoryAxis is IContinuousCategoryAxis categoryAxis)
        {
            // A null unclipped position compares unequal to None, so it skips the line just as a
            // clipped end does.
            if (categoryAxis.GetUnclippedPosition(fromCategory.Index)?.ClippingLocation != ClippingLocation.None ||
                categoryAxis.GetUnclippedPosition(toCategory.Index)?.ClippingLocation != ClippingLocation.None)
            {
                return arrangeMap;
            }
        }

        if (!auxiliary.ArrangeMapBasedCagrPosition)
        {
            return LegacyArrange(auxiliary, vector, plotPackage, vectorPackage, space, arrangeMap, fromCategory, toCategory);
        }

        // Memoized because the sequence is enumerated by the Any check, both element lookups and
        // CalculatePeaks.
        var series = arrangeMap.OfType<ISeriesMapElement>().Memoize();

        if (!series.Any())
        {
            return arrangeMap;
        }

        // Picks the element with the smallest Top in the category; DefaultIfEmpty yields a single
        // null when none exists, so FirstOrDefault returns null and the check below returns the
        // map unchanged.
        var fromElement = series.Where(x => x.BarPoint.CategoryIndex == fromCategory.Index)
                               .DefaultIfEmpty(null)
                               .MinByWithTies(x => x?.BoundingBox.Top ?? 0)
                               .FirstOrDefault();

        var toElement = series.Where(x => x.BarPoint.CategoryIndex == toCategory.Index)
                            .DefaultIfEmpty(null)
                            .MinByWithTies(x => x?.BoundingBox.Top ?? 0)
                            .FirstOrDefault();

        if (fromElement is null || toElement is null)
        {
            return arrangeMap;
        }

        var (fromPeak, toPeak) = CalculatePeaks(auxiliary, fromElement, toElement, series);

        var fromPoint = new Point(fromElement.BoundingBox.CenterX, fromPeak);
        var toPoint = new Point(toElement.BoundingBox.CenterX, toPeak);

        // The unshifted peaks at each element's Top serve as the original positions passed to
        // ArrangeRoots.
        var fromPointOriginal = new Point(fromElement.BoundingBox.CenterX, fromElement.BoundingBox.Top);
        var toPointOriginal = new Point(toElement.BoundingBox.CenterX, toElement.BoundingBox.Top);

        var (newFromPoint, newToPoint, newArrangeMap) = CagrArrangeModule.ArrangeRoots(auxiliary, arrangeMap, fromPoint, toPoint, fromPointOriginal, toPointOriginal, vector.ChartDirection);

        fromPoint = newFromPoint;
        toPoint = newToPoint;
        arrangeMap = newArrangeMap;

        var lineMapElement = CagrLineMapElement.Create(fromPoint, toPoint, auxiliary);
        arrangeMap = arrangeMap.Add(lineMapElement);
        return arrangeMap;
    }

    /// <summary>
    /// Delegates to StackedCagrModule with the auxiliary, vector and value axis.
    /// </summary>
    public SpacingData CalculateSpacing(StackedCagrAuxiliary stackedCagrAuxiliary, PlotVectorHorizontal vector, IValueAxis axis)
    {
        return StackedCagrModule.CalculateCagrSpacing(stackedCagrAuxiliary, vector, axis);
    }
}
