/*
 * Lays out a stacked bar plot whose bars run along the value axis across each category cell.
 * Arrange is the entry point: it computes every bar through CalculateAllDataPoints and
 * CalculatePointsForCategory, then merges bar elements, axis breaks, clipping markers, series
 * labels, total labels and auxiliaries into the arrange map in a fixed order. Within a category, a
 * ValueStack carries the running positive and negative ends, so each bar starts where the previous
 * one of the same sign ended, and a shared ClippingTracker collects every clipped end.
 * CalculateAuxiliaryWidth and CalculateAxisBreak serve layout separately, measuring label overhang
 * and choosing an axis break.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public sealed class BarStackedVerticalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderVertical, IPlotValueProvider, IAxisBreakProviderVertical
{
  /// <summary>
  /// Automatic bar thickness is three quarters of the safe cell height, e.g. a safe height of 40
  /// gives 30.
  /// </summary>
  private const double c_automaticRelative = 3.0 / 4;
  /// <summary>
  /// Fixed thickness used for FitToContent, regardless of cell size.
  /// </summary>
  private const double c_defaultHeight = 20;

  /// <summary>
  /// The constructor is private, so Instance is the only object and the component holds no per-plot
  /// state.
  /// </summary>
  private BarStackedVerticalPlotComponent()
  {
  }

  public static readonly BarStackedVerticalPlotComponent Instance = new();

  /// <summary>
  /// Non-categorical vectors leave the map unchanged. A cluster with several members is arranged
  /// only when its first member is a StackedValueJumpAuxiliary; any other multi-member cluster adds
  /// nothing. Single auxiliaries are dispatched by their type.
  /// </summary>
  private static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage,
    ValuePointContainerStacked<BarPoint> valuePoints)
  {
    if (vectorPackage.PlotVector is not ICategoricalPlotVector vector)
    {
      return arrangeMap;
    }

    foreach (var cluster in AuxiliaryModule.OrderAndClusterAuxiliaries(vector))
    {
      // For an empty cluster, first is null and Skip(1).Any() is false, so the switch falls to its
      // default arm and returns the map unchanged.
      var first = cluster.FirstOrDefault();
      arrangeMap = cluster.Skip(1).Any()
        ? first is StackedValueJumpAuxiliary
          ? StackedValueJumpVerticalComponent.Instance.ArrangeCluster(cluster, plotPackage, vectorPackage, arrangeMap)
          : arrangeMap
        : first switch
        {
          StackedCagrAuxiliary cagr => StackedCagrVerticalComponent.Instance.Arrange(cagr, plotPackage, vectorPackage, arrangeMap),
          StackedValueJumpAuxiliary valueJump => StackedValueJumpVerticalComponent.Instance.Arrange(valueJump, plotPackage, vectorPackage, arrangeMap),
          LevelDifferenceAuxiliary levelDifference => LevelDifferenceVerticalComponent.FromBarPoint(valuePoints).Arrange(levelDifference, plotPackage, vectorPackage, arrangeMap),
          ValueLineAuxiliary valueLine => ValueLineVerticalComponent.Instance.Arrange(valueLine, plotPackage, vectorPackage, arrangeMap),
          ConnectorAuxiliary connector => ConnectorVerticalComponent.Instance.Arrange(connector, vectorPackage, valuePoints, arrangeMap),
          _ => arrangeMap
        };
    }

    return arrangeMap;
  }

  /// <summary>
  /// Categories with no axis cell, or whose guides are invalid after applying the category margin,
  /// produce no bars and no total labels.
  /// </summary>
  private static (ValuePointContainerStacked<BarPoint> Result, ClippingTracker Tracker) CalculateAllDataPoints(VerticalCategoricalPlotSpace space, PlotVectorVertical vector, IMatrixInfoProvider info)
  {
    var container = new ValuePointContainerStacked<BarPoint>(ValuePointOrderingMode.Category);
    var clippingTracker = new ClippingTracker();
    // Cast requires every category to be a CategoryStacked and throws an InvalidCastException
    // otherwise.
    foreach (var category in vector.Categories.Cast<CategoryStacked>())
    {
      var cell = space.CategoryAxis.GetCell(category.Index);
      if (cell == null)
      {
        continue;
      }

      var topRaw = cell.Start;
      var bottomRaw = cell.End;
      var cellGuides = new VerticalCellGuides(topRaw, bottomRaw, category.Margin);
      if (!cellGuides.IsValid)
      {
        continue;
      }

      (container, clippingTracker) = CalculatePointsForCategory(space, category, container, cellGuides, clippingTracker);
    }

    return (container, clippingTracker);
  }

  public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector) => PlotComponentResources.CalculateStackedMinMax(vector);

  /// <summary>
  /// Starts from the unclipped axis ends and widens them by the total labels of each category whose
  /// stack end is not clipped. The result is the overhang beyond each axis end, never negative.
  /// Example: max end at 300, a category max at 280 with a 35 wide label gives right 315, so
  /// positiveTop is 15.
  /// </summary>
  public AuxiliarySpacing CalculateAuxiliaryWidth(PlotVectorVertical vector, IValueAxis axis)
  {
    var minUnclipped = axis.CalculateUnclippedPosition(axis.MinValue);
    var maxUnclipped = axis.CalculateUnclippedPosition(axis.MaxValue);
    var left = minUnclipped;
    var right = maxUnclipped;
    foreach (var category in vector.Categories.Cast<CategoryStacked>())
    {
      var (catMin, catMax) = PlotComponentResources.CalculateStackedMinMax(category);
      var (negTop, topClip) = axis.CalculateClippedPosition(catMin);
      if (topClip == ClippingLocation.None)
      {
        var negLabelWidth = LabelRenderingResource.CalculateTotalLabelWidth(category.NegativeTotalChartLabel);
        var negLeft = negTop - negLabelWidth;
        left = Math.Min(left, negLeft);
      }

      var (posBottom, bottomClip) = axis.CalculateClippedPosition(catMax);
      if (bottomClip == ClippingLocation.None)
      {
        var posLabelWidth = LabelRenderingResource.CalculateTotalLabelWidth(category.PositiveTotalChartLabel);
        var posRight = posBottom + posLabelWidth;
        right = Math.Max(right, posRight);
      }
    }

    // Only CAGR and stacked value jump auxiliaries add space, and only on the right side.
    foreach (var auxiliary in vector.Auxiliaries)
    {
      switch (auxiliary)
      {
        case StackedCagrAuxiliary cagr:
        {
          var cagrSpacing = StackedCagrVerticalComponent.Instance.MeasureSpacing(cagr, vector, axis);
          right = Math.Max(right, cagrSpacing.Right);
          break;
        }
        case StackedValueJumpAuxiliary stackedValueJump:
        {
          var stackedValueJumpSpacing = StackedValueJumpVerticalComponent.Instance.MeasureSpacing(stackedValueJump, vector, axis);
          right = Math.Max(right, stackedValueJumpSpacing.Right);
          break;
        }
      }
    }

    var negativeBottom = Math.Max(0, minUnclipped - left);
    var positiveTop = Math.Max(0, right - maxUnclipped);

    return new AuxiliarySpacing(negativeBottom, positiveTop);
  }

  /// <summary>
  /// Only the first axis break's mode is used; First throws if the vector has no axis breaks.
  /// </summary>
  public AxisBreak? CalculateAxisBreak(PlotVectorVertical vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
  {
    var key = vector.AxisBreaks.First().State;
    switch (key)
    {
      case AxisBreakMode.Legacy:
        return CalculateLegacyAxisBreak(vector, resolution, vector.AxisBreaks.First().AxisBreakKey);
      case AxisBreakMode.Manual:
        var minimumSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, vector.AxisBreaks.First(), ChartDirection.Vertical);
        return DefaultAxisBreakResolver.Resolve(vector.Categories.OfType<CategoryStacked>().ToImmutableArray(), vector.AxisBreaks.First(), resolution, minimumSize, dataMinValue, dataMaxValue);
      default:
        return null;
    }
  }

  /// <summary>
  /// Breaks the axis between 0 and the smallest first value of any category, shown as 25 pixels,
  /// only when that span exceeds 25 pixels. Example: lowest 50 at resolution 0.6 is 30 pixels,
  /// giving a break; at resolution 0.4 it is 20 pixels, giving null.
  /// </summary>
  private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorVertical vector, double resolution, AxisBreakKey key)
  {
    const int maximumBreakPixels = 25;
    // Any zero or negative value disables the break; with no non-null values All is true and the
    // check passes.
    if (!vector.Categories.SelectMany(c => c.DataPoints).Where(x => x.DataPoint != null).All(x => x.DataPoint!.Value > 0))
    {
      return null;
    }

    // Takes each category's first non-null value, not its smallest one. With no values at all,
    // DefaultIfEmpty yields 0, which never exceeds the pixel limit.
    var lowestDataPoint = vector.Categories
      .Where(c => c.DataPoints.Any(p => p.DataPoint.HasValue))
      .Select(c => c.DataPoints
        .Where(x => x.DataPoint.HasValue)
        .Select(x => x.DataPoint!.Value)
        .FirstOrDefault())
      .DefaultIfEmpty(0)
      .Min();

    if (lowestDataPoint * resolution > maximumBreakPixels)
    {
      return new AxisBreak(key, 0, lowestDataPoint, maximumBreakPixels);
    }

    return null;
  }

  /// <summary>
  /// Points whose style is not a bar style are skipped entirely and do not advance the stack. The
  /// category key comes from the first data point, or is empty when there are none.
  /// </summary>
  private static (ValuePointContainerStacked<BarPoint> Result, ClippingTracker Tracker) CalculatePointsForCategory(VerticalCategoricalPlotSpace space,
    CategoryStacked category, ValuePointContainerStacked<BarPoint> container, VerticalCellGuides cellGuides, ClippingTracker clippingTracker)
  {
    var stackHolder = new ValueStack();
    var categoryKey = category.DataPoints.FirstOrDefault()?.SeriesSyntaxNodePath.GetPlotCategoryKey() ?? StructureDimensionKey.Empty;
    foreach (var chartDataPoint in category.DataPoints)
    {
      if (chartDataPoint.Style is not BarPlotElementStyle style)
      {
        continue;
      }

      var (valid, origin, size) = CalculateDataPointLocation(chartDataPoint, stackHolder, space, clippingTracker);
      // The label is dropped when the bar is hidden by clipping.
      var label = valid ? chartDataPoint.Label : null;
      var value = chartDataPoint.DataPoint;
      var height = GetHeight(style.Size, cellGuides.HeightSafe);
      // Centres the bar in the safe cell: top 10, bottom 50, height 30 gives 10 + (40 - 30) / 2 =
      // 15.
      var positionTop = cellGuides.TopSafe + (cellGuides.BottomSafe - cellGuides.TopSafe - height) / 2;
      var rectangle = new Rectangle(origin, positionTop, size, height);
      var barPoint = new BarPoint(rectangle, style, label, chartDataPoint.CategoryIndex, chartDataPoint.SeriesIndex, categoryKey,
        chartDataPoint.TryGetSeriesKey(), value, chartDataPoint.SeriesSyntaxNodePath);
      container.Add(barPoint);
      // A null value still adds a zero-length bar, because the location treats it as 0, but it
      // leaves the stack unchanged.
      if (chartDataPoint.DataPoint != null)
      {
        stackHolder.Push((double)chartDataPoint.DataPoint);
      }
    }

    // Total labels are placed at the stack's final marks, so they must be created after every
    // value has been pushed.
    if (category.NegativeTotalChartLabel is { } negativeTotalChartLabel)
    {
      var negTotal = StackedModule.CreateVerticalTotalLabel(negativeTotalChartLabel, stackHolder.NegativeMark, space, cellGuides, category.Index, 2);
      if (negTotal != null)
      {
        container.Add(negTotal);
      }
    }

    if (category.PositiveTotalChartLabel is { } positiveTotalChartLabel)
    {
      var posTotal = StackedModule.CreateVerticalTotalLabel(positiveTotalChartLabel, stackHolder.PositiveMark, space, cellGuides, category.Index, 2);
      if (posTotal != null)
      {
        container.Add(posTotal);
      }
    }

    return (container, clippingTracker);
  }

  /// <summary>
  /// Returns the package unchanged unless both the space and the vector are vertical. The order
  /// matters: bars go in before axis breaks and clipping, series labels before total labels are
  /// pushed, and auxiliaries last so they can refer to the placed bars.
  /// </summary>
  public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
  {
    if (vectorPackage.Space is not VerticalCategoricalPlotSpace space)
    {
      return vectorPackage;
    }

    if (vectorPackage.PlotVector is not PlotVectorVertical vector)
    {
      return vectorPackage;
    }

    var guides = new PlotGuides(space.Bounds.Left, space.Origo.X, space.Bounds.Right, PlotCutAway.FromSpace(space));
    var clipper = VerticalOriginClipper.Create(guides, vector.CategoryAxis, vector.OrigoLine, vector.AxisBreakColor);
    var axisBreaks = vector.GetAxisBreakVisuals();
    var arrangeMap = vectorPackage.ArrangeMap;
    var (result, clippingTracker) = CalculateAllDataPoints(space, vector, plotPackage.Info);
    arrangeMap = arrangeMap.Merge(result.ArrangeMap);
    var stackedBarSeriesMaps = result.Series
      .SelectMany(s => s.Values)
      .Select(bp => new StackedBarSeriesMapElement(bp, axisBreaks, ChartDirection.Vertical, clipper));
    arrangeMap = arrangeMap.AddRange(stackedBarSeriesMaps);
    var axisBreakMap = AxisBreakModule.ArrangeAxisBreaks(stackedBarSeriesMaps, space, space.ValueAxis, ChartDirection.Vertical, vector.GetVisuals());
    arrangeMap = arrangeMap.AddRange(axisBreakMap);
    arrangeMap = vector.ArrangeAxisClipping(arrangeMap, clippingTracker, space.Bounds);
    var seriesLabelMap = SeriesLabelModule.CreateVerticalSeriesLabels(result, guides.Origin, axisBreaks);
    arrangeMap = arrangeMap.Merge(seriesLabelMap);
    arrangeMap = FullSeriesLabelModule.CreateFullSeriesLabels(arrangeMap, result, vector, space);
    // Moves total labels in the Vector.Right direction after the series labels have been merged.
    arrangeMap = arrangeMap.PushTotalLabels(Vector.Right);

    arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, result);
    arrangeMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(arrangeMap, vectorPackage);

    return vectorPackage with { ArrangeMap = arrangeMap };
  }

  /// <summary>
  /// Absolute lengths are capped at the safe height. Relative lengths are percentages, so 50 gives
  /// half the safe height. An unset state throws.
  /// </summary>
  private static double GetHeight(ModableLength size, double safeHeight)
  {
    return size.State switch
    {
      ModableLengthState.Automatic => c_automaticRelative * safeHeight,
      ModableLengthState.FitToContent => c_defaultHeight,
      ModableLengthState.Absolute => Math.Min(size.Length, safeHeight),
      ModableLengthState.Relative => (size.Length / 100.0) * safeHeight,
      ModableLengthState.FitToSize => safeHeight,
      _ => throw new InvalidOperationException("State must be set")
    };
  }

  /// <summary>
  /// Non-negative values start at the positive mark and negative values at the negative mark; the
  /// end lies at mark plus value. Example: mark 30 and value 20 span 30 to 50; mark -5 and value
  /// -10 span -5 to -15. Min and max then give a start and a non-negative size.
  /// </summary>
  private static (bool LabelVisible, double Origin, double Size) CalculateDataPointLocation(ChartDataPoint dp, ValueStack stack, VerticalCategoricalPlotSpace space, ClippingTracker clippingTracker)
  {
    var value = dp.DataPoint ?? 0;
    var currentValue = value >= 0 ? stack.PositiveMark : stack.NegativeMark;
    var (topUnclipped, topClip) = space.ValueClippedPosition(currentValue);
    if (topClip != ClippingLocation.None)
    {
      clippingTracker.RegisterClipping(topClip);
    }

    var (bottomUnclipped, bottomClip) = space.ValueClippedPosition(currentValue + value);
    if (bottomClip != ClippingLocation.None)
    {
      clippingTracker.RegisterClipping(bottomClip);
    }

    var top = Math.Min(topUnclipped, bottomUnclipped);
    var size = Math.Max(topUnclipped, bottomUnclipped) - top;

    // The label is hidden only when both ends are clipped at the same location; one clipped end,
    // or ends clipped at different locations, keeps it.
    var visible = (topClip == ClippingLocation.None && bottomClip == ClippingLocation.None)
                  || (topClip != bottomClip);

    return (visible, top, size);
  }
}
