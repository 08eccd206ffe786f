/*
 * Lays out a stacked bar plot in a horizontal categorical space and answers axis questions about
 * it. Arrange builds one BarPoint per bar-styled data point by stacking values inside each
 * category's cell. It then merges bar elements, axis breaks, clipping markers, series labels,
 * total labels and auxiliaries into the arrange map in a fixed order. CalculateAuxiliaryHeight
 * reports the extra room that total labels and some auxiliaries need beyond the axis range.
 * CalculateMinMax and CalculateAxisBreak supply the value range and axis break. The single
 * instance keeps no state of its own; each call creates a fresh ValueStack and ClippingTracker and
 * threads them through the private helpers.
 */
using System.Collections.Immutable;

using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;


namespace Dratanor.Oak.Core.PlotRendering.Components;

/// <summary>
/// Horizontal plot component for stacked-bar plot vectors.
///
/// Vectors passed to this component must be of <see cref="CategoryStacked"/> type.
///
/// </summary>
public sealed class ColumnStackedHorizontalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderHorizontal, IPlotValueProvider, IAxisBreakProviderHorizontal
{
  /// <summary>
  /// Shared singleton. This works because every method depends only on its arguments.
  /// </summary>
  public static readonly ColumnStackedHorizontalPlotComponent Instance = new();

  private ColumnStackedHorizontalPlotComponent() { }

  #region IVectorComponent

  /// <summary>
  /// Uses shared class to arrange point location.
  /// - loops categories and adds BarSeriesMapElement for non null data points ? SeriesData
  /// - uses cellguides and value stack from previous points to calculate location
  /// - with locations, value, label, and style -> <see cref="BarPoint"/>
  /// </summary>
  public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
  {
    // Components and component data require separation of methods.
    if (vectorPackage.Space is not HorizontalCategoricalPlotSpace horizontalSpace)
    {
      // Packages for any other kind of space pass through unchanged. The next check does the same
      // for vectors that are not horizontal.
      return vectorPackage;
    }

    if (vectorPackage.PlotVector is not PlotVectorHorizontal horizontalVector)
    {
      return vectorPackage;
    }

    // Global refrenced values, including guides
    var plot = plotPackage.Plot;
    // Guides span the bottom, origin Y and top of the space, plus a cut-away taken from the space.
    // The clipper uses them to clip each bar element.
    PlotGuides arrangedPlotGuides = new(horizontalSpace.Bounds.Bottom, horizontalSpace.Origo.Y, horizontalSpace.Bounds.Top, PlotCutAway.FromSpace(horizontalSpace));

    HorizontalOriginClipper clipper = HorizontalOriginClipper.Create(arrangedPlotGuides, horizontalVector.CategoryAxis, horizontalVector.OrigoLine, horizontalVector.AxisBreakColor);

    ImmutableArray<AxisBreakVisual> axisBreaks = horizontalVector.GetAxisBreakVisuals();
    IPlotArrangeMap container = vectorPackage.ArrangeMap;

    (ValuePointContainerStacked<BarPoint> barContainer, ClippingTracker clippingTracker) = CalculateAllDataPoints(horizontalSpace, horizontalVector);
    // The bar container's own map already holds the total labels created per category. After
    // merging it, each bar point is wrapped in a StackedBarSeriesMapElement.
    container = container.Merge(barContainer.ArrangeMap);
    // This sequence is deferred, so AddRange and ArrangeAxisBreaks each enumerate it and build
    // their own element objects from the same bar points.
    IEnumerable<StackedBarSeriesMapElement> dataPoints = barContainer.Series.SelectMany(s => s.Values.Select(bp => new StackedBarSeriesMapElement(bp, axisBreaks, ChartDirection.Horizontal, clipper)));
    container = container.AddRange(dataPoints);

    IPlotArrangeMap breakableContainer = AxisBreakModule.ArrangeAxisBreaks(dataPoints, horizontalSpace, horizontalSpace.ValueAxis, ChartDirection.Horizontal, horizontalVector.GetVisuals());
    container = container.Merge(breakableContainer);

    // Consumes the clipping tracker filled while the points were calculated, so it must come after
    // CalculateAllDataPoints.
    container = horizontalVector.ArrangeAxisClipping(container, clippingTracker, horizontalSpace.Bounds);

    IPlotArrangeMap seriesLabels = SeriesLabelModule.CreateHorizontalSeriesLabels(barContainer, horizontalSpace.Origo.Y, axisBreaks);
    container = container.Merge(seriesLabels);

    // Full series labels
    container = FullSeriesLabelModule.CreateFullSeriesLabels(container, barContainer, horizontalVector, horizontalSpace);

    // Pushes total labels upward against the map as it stands, so series labels and full series
    // labels must already be merged.
    container = SeriesLabelModule.PushTotalLabels(container, Vector.Up);

    // Auxiliaries are arranged against the map that already holds all bars and labels. Auxiliary
    // shapes follow last.
    container = ArrangeAuxiliaries(container, plotPackage, vectorPackage, barContainer);

    container = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(container, vectorPackage);

    return vectorPackage with { ArrangeMap = container };
  }

  /// <summary>
  /// Used for main plot auxilares.
  /// </summary>
  /// <param name="vector"></param>
  /// <param name="axis"></param>
  /// <returns></returns>
  public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
  {
    // Starts from the unclipped positions of the axis limits. Total labels may only widen this
    // range, never shrink it.
    double originalMin = axis.CalculateUnclippedPosition(axis.MinValue);
    double originalMax = axis.CalculateUnclippedPosition(axis.MaxValue);
    double min = originalMin;
    double max = originalMax;

    // Cast throws if any category is not a CategoryStacked, so this method assumes an all-stacked
    // vector.
    foreach (CategoryStacked category in vector.Categories.Cast<CategoryStacked>())
    {
      (double categoryMin, double categoryMax) = category.CalculateStackedMinMax();
      (double testValue, ClippingLocation location) = axis.CalculateClippedPosition(categoryMin);

      // A label height is added only when the stack end is not clipped. Example: category max at
      // position 180 with a positive label height of 30 gives max 210. If originalMax is 200, top
      // becomes 10.
      if (location == ClippingLocation.None)
      {
        double height = LabelRenderingResource.CalculateTotalLabelHeight(category.NegativeTotalChartLabel, 2);
        min = Math.Min(min, testValue - height);
      }

      (testValue, location) = axis.CalculateClippedPosition(categoryMax);

      if (location == ClippingLocation.None)
      {
        double height = LabelRenderingResource.CalculateTotalLabelHeight(category.PositiveTotalChartLabel, 2);
        max = Math.Max(max, testValue + height);
      }
    }

    // Only CAGR and value-jump auxiliaries can raise the top spacing. Value lines and any other
    // auxiliary add nothing.
    foreach (IPlotAuxiliary auxiliary in vector.Auxiliaries)
    {
      switch (auxiliary)
      {
        case StackedCagrAuxiliary cagr:
          SpacingData spacing = StackedCagrHorizontalComponent.Instance.CalculateSpacing(cagr, vector, axis);
          max = Math.Max(max, spacing.Top);
          break;
        case StackedValueJumpAuxiliary auxiliaryLevelJump:
          SpacingData spacing2 = StackedValueJumpHorizontalComponent.Instance.CalculateSpacing(auxiliaryLevelJump, vector, axis);
          max = Math.Max(max, spacing2.Top);
          break;
        case ValueLineAuxiliary:
          break;
      }
    }

    max = Math.Max(max, originalMax);
    min = Math.Min(min, originalMin);
    // Both sides are clamped at zero, so the returned spacing is never negative. Example:
    // originalMin 0 and min -12 give bottom 12.
    double bottom = Math.Max(0, originalMin - min);
    double top = Math.Max(0, max - originalMax);
    return new(bottom, top);
  }

  #endregion IVectorComponent

  #region IAuxiliaryProviderHorizontal

  private static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<BarPoint> valuePoints)
  {
    // Sort and cluster auxiliaries
    if (vectorPackage.PlotVector is not ICategoricalPlotVector category)
    {
      return arrangeMap;
    }

    // Each cluster comes from AuxiliaryModule's ordering.
    foreach (IEnumerable<IPlotAuxiliary> auxCluster in AuxiliaryModule.OrderAndClusterAuxiliaries(category))
    {
      // An empty cluster yields null here and falls through to the default arm below, leaving the
      // map unchanged.
      IPlotAuxiliary? first = auxCluster.FirstOrDefault();

      // A cluster of two or more is arranged together only when its first member is a value jump.
      // Any other multi-member cluster is skipped entirely.
      if (auxCluster.Skip(1).Any())
      {
        if (first is StackedValueJumpAuxiliary)
        {
          arrangeMap = StackedValueJumpHorizontalComponent.Instance.ArrangeCluster(auxCluster, plotPackage, vectorPackage, arrangeMap);
        }

        continue;
      }

      // A single auxiliary is dispatched by its type. The level difference component is built from
      // the computed bar points, and any unlisted type leaves the map unchanged.
      arrangeMap = first switch
      {
        StackedValueJumpAuxiliary auxStackedJump => StackedValueJumpHorizontalComponent.Instance.Arrange(auxStackedJump, plotPackage, vectorPackage, arrangeMap),
        LevelDifferenceAuxiliary auxLevel => LevelDifferenceHorizontalComponent.FromBarPoint(valuePoints).Arrange(auxLevel, plotPackage, vectorPackage, arrangeMap),
        StackedCagrAuxiliary auxCagr => StackedCagrHorizontalComponent.Instance.Arrange(auxCagr, plotPackage, vectorPackage, arrangeMap),
        ValueLineAuxiliary auxValueLine => ValueLineHorizontalComponent.Instance.Arrange(auxValueLine, plotPackage, vectorPackage, arrangeMap),
        ConnectorAuxiliary auxConnector => ConnectorHorizontalComponent.Instance.Arrange(auxConnector, vectorPackage, valuePoints, arrangeMap, false),
        _ => arrangeMap,
      };
    }

    return arrangeMap;
  }

  #endregion IAuxiliaryProviderHorizontal

  #region IValueProvider

  public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
  {
    // Delegates to the vector's stacked min/max, so the axis range covers summed stacks rather
    // than single values.
    return vector.CalculateStackedMinMax();
  }

  #endregion IValueProvider

  #region Private Methods

  /// <summary>
  /// Creates BarPoints for category
  /// </summary>
  /// <param name="space"></param>
  /// <param name="category"></param>
  /// <param name="container"></param>
  /// <param name="cellGuides"></param>
  /// <param name="clippingTracker"></param>
  /// <returns></returns>
  private static (ValuePointContainerStacked<BarPoint>, ClippingTracker) CalculatePointsForCategory(HorizontalCategoricalPlotSpace space, CategoryStacked category, ValuePointContainerStacked<BarPoint> container, HorizontalCellGuides cellGuides, ClippingTracker clippingTracker)
  {
    // A fresh stack per category means stacking restarts at the origin in every category.
    ValueStack stack = new();
    ChartDataPoint? syntaxElement = category.DataPoints.FirstOrDefault();
    // The category key comes from the first data point's series path. A category with no points
    // gets StructureDimensionKey.Empty.
    StructureDimensionKey tree = syntaxElement?.SeriesSyntaxNodePath.GetPlotCategoryKey() ?? StructureDimensionKey.Empty;

    foreach (ChartDataPoint dataPoint in category.DataPoints)
    {
      // Points without a bar style produce no bar and do not add to the stack.
      if (dataPoint.Style is not BarPlotElementStyle style)
      {
        continue;
      }

      SeriesKey syntaxReference = dataPoint.TryGetSeriesKey();
      (bool isVisible, double start, double domainLength) = CalculateDataPointLocation(dataPoint, stack, space, clippingTracker);
      // Segments judged not visible keep their bar but lose their label.
      ChartLabel? label = isVisible ? dataPoint.Label : null;
      double? value = dataPoint.DataPoint;
      double width = StackedModule.GetWidth(style.Size, cellGuides.WidthSafe);
      double cellLeft = cellGuides.LeftSafe;
      // The bar's left edge is chosen so the bar sits centered in the safe cell area. Example:
      // LeftSafe 10, RightSafe 50 and width 20 give 10 + (40 - 20) / 2 = 20, so the bar spans 20
      // to 40.
      double cellCenter = cellLeft + ((cellGuides.RightSafe - cellGuides.LeftSafe - width) / 2);
      BarPoint point = new(new Rectangle(cellCenter, start, width, domainLength), style, label, dataPoint.CategoryIndex, dataPoint.SeriesIndex, tree, syntaxReference, value, dataPoint.SeriesSyntaxNodePath);
      container.Add(point);
      // A null value still yields a zero-length BarPoint, because the location treats it as 0. It
      // is not pushed, so it does not move later segments.
      if (point.Value.HasValue)
      {
        stack.Push(point.Value.Value);
      }
    }

    // negative total label
    if (category.NegativeTotalChartLabel is not null)
    {
      // Built only after every point has been pushed, so the label sits at the final NegativeMark.
      // The 2 matches the value passed to CalculateTotalLabelHeight when reserving space.
      LabelMapElement? negativeLabel = StackedModule.CreateHorizontalTotalLabel(
        category.NegativeTotalChartLabel,
        stack.NegativeMark,
        space,
        cellGuides,
        category.Index,
        2);

      // The module can return null, in which case no label is added.
      if (negativeLabel is not null)
      {
        container.Add(negativeLabel);
      }
    }

    // positive total label
    if (category.PositiveTotalChartLabel is not null)
    {
      LabelMapElement? positiveLabel = StackedModule.CreateHorizontalTotalLabel(
        category.PositiveTotalChartLabel,
        stack.PositiveMark,
        space,
        cellGuides,
        category.Index,
        2);

      if (positiveLabel is not null)
      {
        container.Add(positiveLabel);
      }
    }

    return (container, clippingTracker);
  }

  private static (bool, double, double) CalculateDataPointLocation(ChartDataPoint dp, ValueStack stack, HorizontalCategoricalPlotSpace space, ClippingTracker clippingTracker)
  {
    // A null value is treated as 0. It therefore starts at the positive mark and has zero length.
    double dataPoint = dp.DataPoint ?? 0;
    // Non-negative values stack from PositiveMark and negative values from NegativeMark, keeping
    // the two directions in separate stacks.
    double baseValue = dataPoint >= 0 ? stack.PositiveMark : stack.NegativeMark;

    (double axisPosition, ClippingLocation clippingLocation) = space.ValueClippedPosition(baseValue);

    if (clippingLocation != ClippingLocation.None)
    {
      clippingTracker.RegisterClipping(clippingLocation);
    }

    (double targetAxisPosition, ClippingLocation targetClippingLocation) = space.ValueClippedPosition(baseValue + dataPoint);

    if (targetClippingLocation != ClippingLocation.None)
    {
      clippingTracker.RegisterClipping(targetClippingLocation);
    }

    // Start and length are normalized so the length is never negative. Example: positions 120 and
    // 80 give start 80 and length 40.
    double domainStart = Math.Min(axisPosition, targetAxisPosition);
    double domainLength = Math.Max(axisPosition, targetAxisPosition) - domainStart;

    // Visible when neither end is clipped, or when the ends are clipped at different locations
    // (the bar crosses the whole range). Both ends clipped at the same location means not visible.
    // Note that && binds tighter than ||.
    return (clippingLocation == ClippingLocation.None && targetClippingLocation == ClippingLocation.None || clippingLocation != targetClippingLocation, domainStart, domainLength);
  }

  private static (ValuePointContainerStacked<BarPoint>, ClippingTracker) CalculateAllDataPoints(HorizontalCategoricalPlotSpace space, PlotVectorHorizontal vector)
  {
    // Create a temporary container to calculate/translate points
    ValuePointContainerStacked<BarPoint> dataPointContainer = new(ValuePointOrderingMode.Category);

    // Retrieve axis and spacing from space
    ICategoryAxis categoryAxis = space.CategoryAxis;
    // One tracker is shared by every category, so clippings accumulate across the whole vector.
    ClippingTracker clippingTracker = new();

    foreach (CategoryStacked category in vector.Categories.Cast<CategoryStacked>())
    {
      // Handle gaps between categories - skip if no cell
      CategoryAxisCell? cell = categoryAxis.GetCell(category.Index);

      // Categories without an axis cell get no bars or total labels.
      if (cell is null)
      {
        continue;
      }

      // Start/End of category
      double start = cell.Start;
      double end = cell.End;

      // "Cell Guides" contains start/end of category serie values area
      HorizontalCellGuides cellGuides = new(start, end, category.Margin);

      // Categories whose guides report invalid are skipped the same way.
      if (!cellGuides.IsValid)
      {
        continue;
      }

      // "BarPoints" converted from DataPoints
      (dataPointContainer, clippingTracker) = CalculatePointsForCategory(space, category, dataPointContainer, cellGuides, clippingTracker);
    }

    return (dataPointContainer, clippingTracker);
  }

  private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorHorizontal vector, double resolution, AxisBreakKey key)
  {
    // The break is created only when the smallest value, scaled by resolution, exceeds 25 units.
    int threshold = 25;

    // Any non-positive value disables the legacy break. A vector with no values passes this check.
    if (!vector.Categories.SelectMany(c => c.DataPoints).Where(x => x.DataPoint.HasValue).All(x => x.DataPoint!.Value > 0))
    {
      return null;
    }

    // Takes the minimum over each category's first non-null value, not over all values.
    // DefaultIfEmpty gives 0, which never exceeds the threshold.
    double min = vector.Categories
      .Where(c => c.DataPoints.Any(p => p.DataPoint.HasValue))
      .Select(c => c.DataPoints.Where(x => x.DataPoint.HasValue).Select(x => x.DataPoint!.Value).FirstOrDefault()).DefaultIfEmpty(0)
      .Min();

    // Example: first values 40 and 60 at resolution 1 give min 40. Since 40 > 25, a break from 0
    // to 40 is created.
    if (min * resolution > threshold)
    {
      return new AxisBreak(key, 0, min, threshold);
    }

    return null;
  }

  #endregion Private Methods

  #region IAxisBreakProvider

  public AxisBreak? CalculateAxisBreak(PlotVectorHorizontal vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
  {
    // First throws if the vector has no axis break entries.
    ModableAxisBreak breakable = vector.AxisBreaks.First();

    // Only Legacy and Manual states produce a break. Every other state reaches the final null.
    switch (breakable.State)
    {
      case AxisBreakMode.Legacy:
        return CalculateLegacyAxisBreak(vector, resolution, breakable.AxisBreakKey);

      case AxisBreakMode.Manual:
        {
          // Calculate minimum size based on category label widths
          double minimumSize = AxisBreakSizeCalculator.CalculateMinimumSize(
            matrixInfoProvider,
            vector.Categories,
            breakable,
            ChartDirection.Horizontal);

          // Use CategoryStacked categories
          ImmutableArray<CategoryStacked> stackedCategories = vector.Categories.OfType<CategoryStacked>().ToImmutableArray();

          // OfType drops any category that is not a CategoryStacked, unlike the Cast used
          // elsewhere, which would throw.
          return DefaultAxisBreakResolver.Resolve(
            stackedCategories,
            breakable,
            resolution,
            minimumSize,
            dataMinValue,
            dataMaxValue);
        }
    }

    return null;
  }

  #endregion IAxisBreakProvider
}
