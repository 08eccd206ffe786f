/*
 * Mirrors the horizontal stacked CAGR component for vertical plot vectors: it adds a CAGR line
 * element between two categories to the arrange map, with values along X and categories along Y.
 * Arrange checks the space, vector, categories and clipping. It then either uses the legacy
 * offsets with row midpoints, or starts from the series element with the largest Right in each
 * category and shifts both ends by a common segment. CagrArrangeModule.ArrangeRoots adjusts the
 * ends before the line is added.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;

namespace Dratanor.Oak.Core.PlotRendering;

public class StackedCagrVerticalComponent : IAuxiliaryComponentVertical<StackedCagrAuxiliary>
{
    /// <summary>
    /// Shared instance; the private constructor prevents other instances from being created.
    /// </summary>
    public static readonly StackedCagrVerticalComponent Instance = new();

    private StackedCagrVerticalComponent()
    {
    }

    /// <summary>
    /// Works like the horizontal version but along X: each element's Right edge is its peak,
    /// elements whose CenterY falls inclusively between the two centers feed
    /// VerticalCalculatePushup, and the same segment is added to both peaks.
    /// </summary>
    public static (double FromRoot, double ToRoot) CalculatePeaks(StackedCagrAuxiliary auxiliary, ISeriesMapElement fromElement, ISeriesMapElement toElement, IEnumerable<ISeriesMapElement> seriesElements)
    {
        var fromPeak = fromElement.BoundingBox.Right;
        var toPeak = toElement.BoundingBox.Right;

        var minY = Math.Min(fromElement.BoundingBox.CenterY, toElement.BoundingBox.CenterY);
        var maxY = Math.Max(fromElement.BoundingBox.CenterY, toElement.BoundingBox.CenterY);
        var elementsBetween = seriesElements.Where(x => x.BoundingBox.CenterY >= minY && x.BoundingBox.CenterY <= maxY);

        var fromPeakPosition = new Point(fromPeak, fromElement.BoundingBox.CenterY);
        var toPeakPosition = new Point(toPeak, toElement.BoundingBox.CenterY);
        var pushUpSegment = CagrArrangeModule.VerticalCalculatePushup(elementsBetween, fromPeakPosition, toPeakPosition);

        return (fromPeak + pushUpSegment, toPeak + pushUpSegment);
    }

    /// <summary>
    /// Returns the CAGR start and end positions before the line root push-up along CAGR slope settings has been applied.
    /// </summary>
    private static (Point From, Point To) GetCagrRenderingPositions(double pushUp, double slope, double origoX, IMatrixInfoProvider info, int fromCategoryIndex, int toCategoryIndex)
    {
        // X grows from the origin by pushUp, and the end point also adds slope: origoX 100, pushUp
        // 20 and slope 15 give 120 and 135.
        var fromX = origoX + pushUp;
        var toX = slope + origoX + pushUp;

        // Each end sits at its row's midpoint, e.g. top 40 and bottom 60 give 50.
        var fromY = (info.GetRowTop(fromCategoryIndex) + info.GetRowBottom(fromCategoryIndex)) / 2;
        var toY = (info.GetRowTop(toCategoryIndex) + info.GetRowBottom(toCategoryIndex)) / 2;

        return (
            new Point(fromX, fromY),
            new Point(toX, toY)
        );
    }

    private IPlotArrangeMap LegacyArrange(StackedCagrAuxiliary auxiliary, PlotVectorVertical vector, ICategoricalPlotSpace space, PlotArrangePackage plotPackage, IPlotArrangeMap arrangeMap, Category fromCategory, Category toCategory)
    {
        var (pushUp, slope, fromOriginalOffset, toOriginalOffset) = StackedCagrModule.LegacyCalculateCagrOffset(vector.Categories, space.ValueAxis, auxiliary);

        var (fromPoint, toPoint) = GetCagrRenderingPositions(pushUp, slope, space.Origo.X, plotPackage.Info, fromCategory.Index, toCategory.Index);

        // The original points keep the row Y but place X at the module's unshifted offsets from
        // the origin.
        var fromPointOriginal = new Point(space.Origo.X + fromOriginalOffset, fromPoint.Y);
        var toPointOriginal = new Point(space.Origo.X + toOriginalOffset, toPoint.Y);

        var (newFromPoint, newToPoint, newArrangeMap) = CagrArrangeModule.ArrangeRoots(auxiliary, arrangeMap, fromPoint, toPoint, fromPointOriginal, toPointOriginal, vector.ChartDirection);

        fromPoint = newFromPoint;
        toPoint = newToPoint;
        arrangeMap = newArrangeMap;

        var lineMapElement = CagrLineMapElement.Create(fromPoint, toPoint, auxiliary);
        arrangeMap = arrangeMap.Add(lineMapElement);
        return arrangeMap;
    }

    public IPlotArrangeMap Arrange(StackedCagrAuxiliary auxiliary, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
    {
        if (vectorPackage.Space is not ICategoricalPlotSpace space)
        {
            return arrangeMap;
        }

        if (vectorPackage.PlotVector is not PlotVectorVertical vector)
        {
            return arrangeMap;
        }

        var fromCategory = vector.Categories.FirstOrDefault(x => x.Index == auxiliary.FromCategoryIndex);
        var toCategory = vector.Categories.FirstOrDefault(x => x.Index == auxiliary.ToCategoryIndex);

        if (fromCategory is null || toCategory is null)
        {
            return arrangeMap;
        }

        if (space.CategoryAxis is IContinuousCategoryAxis categoryAxis)
        {
            // A null unclipped position is unequal to None, so a missing position skips the line
            // just as a clipped one does.
            if (categoryAxis.GetUnclippedPosition(fromCategory.Index)?.ClippingLocation != ClippingLocation.None ||
                categoryAxis.GetUnclippedPosition(toCategory.Index)?.ClippingLocation != ClippingLocation.None)
            {
                return arrangeMap;
            }
        }

        if (!auxiliary.ArrangeMapBasedCagrPosition)
        {
            return LegacyArrange(auxiliary, vector, space, plotPackage, arrangeMap, fromCategory, toCategory);
        }

        // Memoized because Any, both lookups, First/Last and CalculatePeaks each enumerate it.
        var series = arrangeMap.OfType<ISeriesMapElement>().Memoize();

        if (!series.Any())
        {
            return arrangeMap;
        }

        // Picks the element with the largest Right in the category. When the category has none,
        // the first series element is used instead, so unlike the horizontal path this never stops
        // here; the Any check above guarantees First exists.
        var fromElement = series.Where(x => x.BarPoint.CategoryIndex == fromCategory.Index)
            .MaxByWithTies(x => x.BoundingBox.Right).FirstOrDefault() ??
            series.First();

        // A missing to-category element falls back to the last series element.
        var toElement = series.Where(x => x.BarPoint.CategoryIndex == toCategory.Index)
            .MaxByWithTies(x => x.BoundingBox.Right).FirstOrDefault() ??
            series.Last();

        var (fromPeak, toPeak) = CalculatePeaks(auxiliary, fromElement, toElement, series);

        var fromPoint = new Point(fromPeak, fromElement.BoundingBox.CenterY);
        var toPoint = new Point(toPeak, toElement.BoundingBox.CenterY);

        // The unshifted Right edges serve as the original positions for ArrangeRoots.
        var fromPointOriginal = new Point(fromElement.BoundingBox.Right, fromElement.BoundingBox.CenterY);
        var toPointOriginal = new Point(toElement.BoundingBox.Right, toElement.BoundingBox.CenterY);

        var (newFromPoint, newToPoint, newArrangeMap) = CagrArrangeModule.ArrangeRoots(auxiliary, arrangeMap, fromPoint, toPoint, fromPointOriginal, toPointOriginal, vector.ChartDirection);

        fromPoint = newFromPoint;
        toPoint = newToPoint;
        arrangeMap = newArrangeMap;

        var lineMapElement = CagrLineMapElement.Create(fromPoint, toPoint, auxiliary);
        // The map returned by Add replaces the old one; without this reassignment the line would
        // be lost.
        arrangeMap = arrangeMap.Add(lineMapElement);
        return arrangeMap;
    }

    /// <summary>
    /// Same delegation as the horizontal CalculateSpacing, under the name MeasureSpacing.
    /// </summary>
    public SpacingData MeasureSpacing(StackedCagrAuxiliary stackedCagrAuxiliary, PlotVectorVertical vector, IValueAxis axis)
    {
        return StackedCagrModule.CalculateCagrSpacing(stackedCagrAuxiliary, vector, axis);
    }
}
