/*
 * Lays out a vertical line plot, with categories along Y and values along X, and answers the
 * layout queries for label spacing, axis breaks and value range. Arrange builds every line point
 * from category positions and data values into a container ordered by Y. It then threads one
 * arrange map through a fixed sequence: the container's own map, the line element, markers,
 * value-axis clipping, series labels, axis breaks, value-line auxiliaries and auxiliary shapes.
 * Points are grouped by series, indexed, and have their clipped runs reduced before they are
 * stored.
 */
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public sealed class LineVerticalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderVertical, IPlotValueProvider, IAxisBreakProviderVertical
{
    /// <summary>
    /// The constructor is private, so this is the only instance.
    /// </summary>
    public static readonly LineVerticalPlotComponent Instance = new LineVerticalPlotComponent();

    /// <summary>
    /// Tolerance used in CalculateAuxiliaryWidth so that values a hair outside the axis range still
    /// count as on the axis.
    /// </summary>
    private const double c_clippingThreshold = 1E-06;

    private LineVerticalPlotComponent()
    {
    }

    /// <summary>
    /// Only categorical vectors have auxiliaries here. Each cluster is judged by its first element:
    /// a ValueLineAuxiliary is arranged by ValueLineVerticalComponent, and any other cluster leaves
    /// the map unchanged.
    /// </summary>
    private static IPlotArrangeMap ArrangeAuxilliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        if (!(vectorPackage.PlotVector is ICategoricalPlotVector categoricalPlotVector))
        {
            return arrangeMap;
        }
        IEnumerable<IEnumerable<IPlotAuxiliary>> clusters = AuxiliaryModule.OrderAndClusterAuxiliaries(categoricalPlotVector);
        foreach (IEnumerable<IPlotAuxiliary> cluster in clusters)
        {
            arrangeMap = ((!(cluster.FirstOrDefault() is ValueLineAuxiliary valueLineAuxiliary)) ? arrangeMap : ValueLineVerticalComponent.Instance.Arrange(valueLineAuxiliary, plotPackage, vectorPackage, arrangeMap));
        }
        return arrangeMap;
    }

    private static (ValuePointContainer<LinePoint> ValuePointContainer, ClippingTracker ClippingTracker) CalculateAllPoints(VerticalCategoricalPlotSpace space, PlotVectorVertical vector)
    {
        ValuePointContainer<LinePoint> valuePointContainer = new ValuePointContainer<LinePoint>(ValuePointOrderingMode.PositionY);
        ClippingTracker clippingTracker = new ClippingTracker();
        // Data points whose category has no position are dropped before series are formed and
        // indexed.
        foreach (IEnumerable<LinePointData> series in IndexDataPointSeries(from x in GetDataPointPositionsByCategory(space.CategoryAxis, vector)
                                                                         where x.ClippedPosition != null
                                                                         select x))
        {
            if (!series.Any())
            {
                continue;
            }
            // Within a series, points are grouped by how the category axis clipped them. Of the
            // Minimum group only the last point is kept, and of the Maximum group only the first;
            // unclipped points all stay. The result is then re-sorted by position. Example:
            // positions clipped Min, Min, None, None, Max, Max keep the second, third, fourth and
            // fifth.
            foreach (var linePointData in series.GroupBy((LinePointData x) => x.ClippedPosition.ClippingLocation).SelectMany(delegate (IGrouping<ClippingLocation, LinePointData> group)
            {
                if (group.Key == ClippingLocation.Minimum)
                {
                    return group.TakeLast(1);
                }
                return (group.Key == ClippingLocation.Maximum) ? group.Take(1) : group;
            }).OrderBy((LinePointData cp) => cp.ClippedPosition.Position)
                .Memoize())
            {
                ChartDataPoint chartDataPoint;
                ClippedPosition clippedPosition;
                int indexInSeries;
                (chartDataPoint, clippedPosition, indexInSeries) = linePointData;
                // Points without a value are skipped, but they already took an index in
                // IndexDataPointSeries, so the remaining points keep their gaps in numbering.
                double? dataPoint = chartDataPoint?.DataPoint;
                if (dataPoint.HasValue)
                {
                    // X comes from the value axis without clipping, and the value axis's clipping
                    // location is recorded separately, so the point keeps both the raw position
                    // and the clip state.
                    double positionX = space.ValueUnclippedPosition(chartDataPoint.DataPoint.Value);
                    ClippingLocation valueClippingLocation = space.ValueAxis.CalculateClippingLocation(chartDataPoint.DataPoint.Value);
                    double positionY = 0.0;
                    if (clippedPosition != null)
                    {
                        positionY += clippedPosition.Position;
                    }
                    Point position = new Point(positionX, positionY);
                    LinePlotElementStyle style = (LinePlotElementStyle)chartDataPoint.Style;
                    // Both clipping locations are stored: the value-axis one and the category-axis
                    // one, which falls back to None when there is no position.
                    LinePoint linePoint = new LinePoint(position, style, chartDataPoint.Label, valueClippingLocation, clippedPosition?.ClippingLocation ?? ClippingLocation.None, chartDataPoint.CategoryIndex, chartDataPoint.SeriesIndex, indexInSeries, chartDataPoint.SeriesSyntaxNodePath);
                    if (valueClippingLocation != ClippingLocation.None)
                    {
                        // Only value-axis clipping is tracked; Arrange later passes the tracker to
                        // ArrangeAxisClipping.
                        clippingTracker.RegisterClipping(valueClippingLocation);
                    }
                    valuePointContainer.Add(linePoint);
                }
            }
        }
        return (ValuePointContainer: valuePointContainer, ClippingTracker: clippingTracker);
    }

    /// <summary>
    /// Takes the smallest non-null value over all categories; with no values DefaultIfEmpty yields
    /// 0, and no break results. When the minimum is above 0, the break spans 0 to that minimum with
    /// size 25. Example: values 40 and 55 give a break from 0 to 40.
    /// </summary>
    private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorVertical vector, AxisBreakKey key)
    {
        double minValue = vector.Categories.SelectMany((Category c) => c.DataPoints).Select((ChartDataPoint x) => x.DataPoint).ExceptNulls()
            .DefaultIfEmpty()
            .Min();
        if (minValue.GreaterThan(0.0))
        {
            return new AxisBreak(key, 0.0, minValue, 25.0);
        }
        return null;
    }

    /// <summary>
    /// Pairs every data point with its own category's position on the category axis; evaluated
    /// lazily.
    /// </summary>
    private static IEnumerable<(ClippedPosition? ClippedPosition, ChartDataPoint DataPoint)> GetDataPointPositionsByCategory(ICategoryAxis categoryAxis, PlotVectorVertical vector)
    {
        return vector.Categories.Select((Category category) => (ClippedPosition: categoryAxis.GetUnclippedPosition(category.Index), Category: category)).SelectMany(((ClippedPosition? ClippedPosition, Category Category) x) => x.Category.DataPoints.Select((ChartDataPoint dp) => (ClippedPosition: x.ClippedPosition, DataPoint: dp)));
    }

    /// <summary>
    /// Groups positioned points by SeriesIndex, sorts each group by position and numbers the points
    /// from 0 in that order.
    /// </summary>
    private static IEnumerable<IEnumerable<LinePointData>> IndexDataPointSeries(IEnumerable<(ClippedPosition? ClippedPosition, ChartDataPoint DataPoint)> dataPointSeries)
    {
        return from series in dataPointSeries.Where(x => x.ClippedPosition != null).GroupBy(x => x.DataPoint.SeriesIndex)
               select series.OrderBy(y => y.ClippedPosition?.Position ?? 0.0)
                      .Select((y, i) => new LinePointData(y.DataPoint, y.ClippedPosition, i));
    }

    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        // If the space or the vector is of another kind, the package is returned untouched.
        if (!(vectorPackage.Space is VerticalCategoricalPlotSpace space))
        {
            return vectorPackage;
        }
        if (!(vectorPackage.PlotVector is PlotVectorVertical vector))
        {
            return vectorPackage;
        }
        IPlotArrangeMap arrangeMap = vectorPackage.ArrangeMap;
        (ValuePointContainer<LinePoint> valuePointContainer, ClippingTracker clippingTracker) allPoints = CalculateAllPoints(space, vector);
        ValuePointContainer<LinePoint> valuePointContainer = allPoints.valuePointContainer;
        ClippingTracker clippingTracker = allPoints.clippingTracker;
        // The container's map is merged first so the elements added below build on it.
        arrangeMap = arrangeMap.Merge(valuePointContainer.ArrangeMap);
        CategoricalPlotVertical categoricalPlotVertical = plotPackage.Plot as CategoricalPlotVertical;
        // The confidence-area variant is used only when the plot is a CategoricalPlotVertical with
        // UseConfidence set; any other plot gets the plain line.
        if (categoricalPlotVertical == null || !categoricalPlotVertical.UseConfidence)
        {
            arrangeMap = arrangeMap.Add(new LinePlotMapElement(valuePointContainer, space, ChartDirection.Vertical, plotPackage.Plot.PlotDefinitionKey, vector.PrimaryIndex));
        }
        else
        {
            arrangeMap = arrangeMap.Add(new LinePlotWithConfidenceAreaMapElement(valuePointContainer, space, ChartDirection.Vertical, plotPackage.Plot.PlotDefinitionKey, vector.PrimaryIndex));
        }
        arrangeMap = MarkerRenderingResource.ArrangeMarkers(valuePointContainer, arrangeMap);
        arrangeMap = vector.ArrangeAxisClipping(arrangeMap, clippingTracker, space.Bounds);
        arrangeMap = LineLabelModule.ArrangeSeriesLabels(valuePointContainer, Vector.Down, arrangeMap);
        // Breaks are arranged against the space's value axis, with the vector's far and near value
        // axes passed alongside.
        arrangeMap = AxisBreakModule.ArrangeAxisBreaks(arrangeMap, space, space.ValueAxis, ChartDirection.Vertical, [vector.FarValueAxis, vector.NearValueAxis]);
        arrangeMap = ArrangeAuxilliaries(arrangeMap, plotPackage, vectorPackage);
        arrangeMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(arrangeMap, vectorPackage);
        return vectorPackage with
        {
            ArrangeMap = arrangeMap
        };
    }

    /// <summary>
    /// Works in scaled units (value × Resolution). It starts from the axis extent and widens it by
    /// each in-range label's width on both sides of its value. Example: axis 0..10 with resolution
    /// 10 gives 0..100; a label 15 wide at value 0 pushes labelMin to -15, so 15 is reserved before
    /// the axis and nothing after it.
    /// </summary>
    public AuxiliarySpacing CalculateAuxiliaryWidth(PlotVectorVertical vector, IValueAxis axis)
    {
        double labelMin = (double)(axis.MinValue * axis.Resolution);
        double axisMin = (double)(axis.MinValue * axis.Resolution);
        double labelMax = (double)(axis.MaxValue * axis.Resolution);
        double axisMax = (double)(axis.MaxValue * axis.Resolution);
        foreach (Category category in vector.Categories)
        {
            foreach (ChartDataPoint dataPoint in category.DataPoints)
            {
                ChartLabel label = dataPoint.Label;
                if (label == null)
                {
                    continue;
                }
                Size size = label.Size;
                double? pointValue = dataPoint.DataPoint;
                if (pointValue.HasValue)
                {
                    double value = pointValue.Value;
                    // Values beyond the axis range by more than the threshold are ignored, since
                    // their points are clipped.
                    if (!(value < (double)axis.MinValue - c_clippingThreshold) && !(value > (double)axis.MaxValue + c_clippingThreshold))
                    {
                        labelMin = Math.Min(labelMin, value * (double)axis.Resolution - size.Width);
                        labelMax = Math.Max(labelMax, value * (double)axis.Resolution + size.Width);
                    }
                }
            }
        }
        double auxiliaryWidthBefore = Math.Max(0.0, axisMin - labelMin);
        double auxiliaryWidthAfter = Math.Max(0.0, labelMax - axisMax);
        return new AuxiliarySpacing(auxiliaryWidthBefore, auxiliaryWidthAfter);
    }

    public AxisBreak? CalculateAxisBreak(PlotVectorVertical vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
    {
        // Only the first configured break is used; First throws if the vector has none.
        ModableAxisBreak modableAxisBreak = vector.AxisBreaks.First();
        switch (modableAxisBreak.State)
        {
            case AxisBreakMode.Legacy:
                return CalculateLegacyAxisBreak(vector, modableAxisBreak.AxisBreakKey);
            case AxisBreakMode.Manual:
                {
                    // Manual breaks get a minimum size from the matrix info and categories before
                    // the resolver places them within the data range.
                    double minimumSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, modableAxisBreak, ChartDirection.Vertical);
                    return DefaultAxisBreakResolver.Resolve(vector.Categories, modableAxisBreak, resolution, minimumSize, dataMinValue, dataMaxValue);
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// Delegates to the shared clustered calculation, so the range matches other clustered
    /// components.
    /// </summary>
    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
    {
        return PlotComponentResources.CalculateClusteredMinMax(vector);
    }

    /// <summary>
    /// Index is the point's 0-based rank in its series after sorting by position, assigned before
    /// clipped runs and empty values are dropped.
    /// </summary>
    private sealed record LinePointData(ChartDataPoint ChartDataPoint, ClippedPosition? ClippedPosition, int Index);
}
