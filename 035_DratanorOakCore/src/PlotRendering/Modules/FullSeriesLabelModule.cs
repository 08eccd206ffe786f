/*
 * Works out where a label that stands for a whole series goes, for bar and column plots, line
 * plots and area plots, and wraps the result in label map elements. For bars, the series is paired
 * with its label, and manual placements are split from automatic ones. An automatic label sits
 * just beyond the bar that lies furthest along the placement direction. A manual label is sized by
 * ManualPlacementModule and anchored to the nearest bar. Line labels sit left of the first point
 * or right of the last point. Area labels sit beside the area's ends or on its tallest segment.
 * The plot-kind dispatcher finds the series in an arrange map by key and then reuses these same
 * bounds builders.
 */
using Dratanor.Elements.VectorPath;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

/// <summary>
/// Contains methods for creating <i>full series labels</i> for plot
/// elements that underlap each other.
/// </summary>
/// <remarks>
/// A <i>full series label</i> is for example a label covering the full
/// height of a bar in a stacked bar plot, or full length of a line
/// in a line plot.
/// </remarks>
public static class FullSeriesLabelModule
{
  #region Fields (1) 

  /// <summary>
  /// Gap in plot units between a plot element and its label, used by every outside placement here;
  /// for bars it is added on both axes before the direction is applied.
  /// </summary>
  public const double c_labelOffset = 6d;

  #endregion Fields 

  #region Methods (26) 

  #region create labels (9)

  /// <summary>
  /// Entry point for bar and column series labels: pairs value series with vector series and hands
  /// the pairs to the private overload, which adds the resulting elements to the map.
  /// </summary>
  public static IPlotArrangeMap CreateFullSeriesLabels(
    IPlotArrangeMap map,
    IValuePointContainer<BarPoint> valuePoints,
    ICategoricalPlotVector vector,
    IPlotSpace space)
  {
    var nonEmptyCategoryIndices = new HashSet<int>();

    foreach (var cat in valuePoints.Categories)
    {
      // A category counts as non-empty if any series has a value in it; values of empty categories
      // are later dropped so that no label is anchored at a gap.
      if (cat.Values.Any(x => x.Value.HasValue))
        nonEmptyCategoryIndices.Add(cat.CategoryIndex);
    }

    // Zip pairs the two series lists by position and stops at the shorter one. Series left with no
    // points, or with a null label, produce no label.
    var labels = valuePoints.Series
      .Zip(vector.Series, (a, b) => (Points: a.Values.Where(x => nonEmptyCategoryIndices.Contains(x.CategoryIndex)).ToList(), Label: b.Label))
      .Where(x => x.Points.Count != 0 && x.Label != null)
      .Select(x => (x.Points, x.Label));

    return CreateFullSeriesLabels(map, labels, vector.ChartDirection, space);
  }

  /// <summary>
  /// Picks the bar whose bounds centre projects furthest onto the placement direction and places
  /// the label just past it; null only when the point sequence is empty.
  /// </summary>
  public static Rectangle? TryCreateFullSeriesLabelBounds(
    IEnumerable<BarPoint> points,
    ILabelPlacement placement,
    Size labelSize,
    Vector chartDirection)
  {
    var placementDirection = FindPlacementDirection(placement, chartDirection);
    var barPoint = FindBarPointFurthestInDirection(points, placementDirection);

    if (barPoint is null)
      return null;

    return CreateFullSeriesLabelBounds(barPoint, placementDirection, labelSize);
  }

  /// <summary>
  /// Create a <see cref="Rectangle"/> for a <see cref="IPlotSeriesAnnotation"/>-label
  /// covering a whole plot series.
  /// </summary>
  /// <remarks>
  /// This could for example be a label covering the full height of a bar of a stacked bar plot,
  /// or the full length of a line in a line plot.
  /// </remarks>
  public static Rectangle? TryCreateFullSeriesLabelBounds(
    PlotKind? plotKind,
    IPlotArrangeMap arrangeMap,
    ICategoricalPlotSpace space,
    SeriesKey seriesKey,
    ILabelPlacement placement,
    Size labelSize)
  {
    // A null kind, or any kind other than line or area, falls through to the column and bar lookup
    // below.
    if (plotKind is not null)
    {
      switch (plotKind.GetValueOrDefault())
      {
        case PlotKind.LinePlot: return FindFullSeriesBoundsLine(arrangeMap, space, seriesKey, placement, labelSize);
        // Stacked 100 percent areas share the ordinary area lookup.
        case PlotKind.Stacked100AreaPlot:
        case PlotKind.AreaPlot: return FindFullSeriesBoundsArea(arrangeMap, space, seriesKey, placement, labelSize);
      }
    }

    return FindFullSeriesBoundsColumnBar(arrangeMap, seriesKey, placement, labelSize);
  }

  /// <summary>
  /// Create a <see cref="LabelMapElement"/> for a line plot.
  /// </summary>
  public static LabelMapElement? PlaceFullSeriesLabel(
    ImmutableArray<LinePoint> points,
    ChartLabel label,
    HorizontalCategoricalPlotSpace space)
  {
    // Null here means no point of the line is visible, so no label element is made.
    var bounds = CreateFullSeriesLabelBounds(points, label.LabelPlacement, label.Size, space);

    if (bounds is null)
      return null;

    var lme = LabelMapElement.Create(label, bounds.Value);

    // Only manual placements get a leader anchoring; it uses the line point whose location is
    // nearest the label centre by squared distance.
    if (label.LabelPlacement is ILabelPlacementManual)
    {
      var closestPoint = points.MinBy(x => (x.Location - bounds.Value.Center).LengthSquared());

      if (closestPoint is not null)
      {
        var anchoring = LineLabelModule.CalculateManualElementAnchoring(bounds.Value, closestPoint.Style, closestPoint.Location);
        lme = lme.WithAnchoring(anchoring);
      }
    }

    return lme;
  }

  /// <summary>
  /// Create the <see cref="IPlotSeriesAnnotation"/> bounds for a
  /// <see cref="LinePlotMapElement"/>.
  /// </summary>
  public static Rectangle? CreateFullSeriesLabelBounds(
    ImmutableArray<LinePoint> points,
    ILabelPlacement labelPlacement,
    Size labelSize,
    HorizontalCategoricalPlotSpace space)
  {
    // Returns null when every point is clipped in both value and position; this also covers an
    // empty array, so points[0] and Last() below always have an element.
    if (!points.Any(x => x.ValueClipping is ClippingLocation.None || x.PositionClipping is ClippingLocation.None))
      return null;

    var size = labelSize;

    // Manual kinds go to ManualPlacementModule, and Near outside goes left of the start. Every
    // other placement reaches the block after the switch and is placed right of the end.
    switch (labelPlacement)
    {
      case LabelPlacementManual x: return ManualPlacementModule.GetBoundsLabelPlacementManual(space.Bounds, size, x);
      case LabelPlacementManualPlotPosition x: return ManualPlacementModule.GetLabelBounds(space, size, x);

      case LabelPlacementSeriesOutside { Alignment: LabelSeriesOutsideAlignment.Near }:
        {
          var start = points[0];
          var startPoint = start.Location;

          // When the first point is clipped on a continuous category axis, the anchor is moved
          // from the second point by LineRenderingModule's vector toward the clipped first point,
          // so the label follows the visible line.
          if (start.AnyClipping is not ClippingLocation.None && space.CategoryAxis is IContinuousCategoryAxis && points.Length > 1)
          {
            var end = points[1];
            startPoint = end.Location + LineRenderingModule.CalculateVectorFromNearestPointToInterpolatedClippedPoint(startPoint, start.ValueClipping, start.PositionClipping, end.Location, space);
          }

          // The right edge sits c_labelOffset left of the start and is centred vertically; e.g.
          // start (100,50) with a 40x10 label gives x = 100-6-40 = 54, y = 45.
          return new Rectangle(
            startPoint.X - c_labelOffset - size.Width,
            startPoint.Y - (size.Height / 2d),
            size.Width,
            size.Height);
        }
    }

    {
      // Mirrors the Near case for the series end, using the second-to-last point to interpolate a
      // clipped last point.
      var end = points.Last();
      var endPoint = end.Location;

      if (end.AnyClipping is not ClippingLocation.None && space.CategoryAxis is IContinuousCategoryAxis && points.Length > 1)
      {
        var start = points[points.Length - 2];
        endPoint = start.Location + LineRenderingModule.CalculateVectorFromNearestPointToInterpolatedClippedPoint(endPoint, end.ValueClipping, end.PositionClipping, start.Location, space);
      }

      // The left edge sits c_labelOffset right of the end; e.g. end (300,80) with a 40x10 label
      // gives x = 306, y = 75.
      return new Rectangle(
        endPoint.X + c_labelOffset,
        endPoint.Y - (size.Height / 2d),
        size.Width,
        size.Height);
    }
  }

  /// <summary>
  /// Area label for a horizontal space; anchoring is added only for manual placements, and when the
  /// anchoring helper returns null the element stays unanchored.
  /// </summary>
  public static LabelMapElement? PlaceFullSeriesLabelHorizontal(
    ImmutableArray<SeriesSegmentData> segments,
    ChartLabel label,
    HorizontalCategoricalPlotSpace space,
    AreaPlotMapElement areaMapElement)
  {
    var labelBounds = CreateFullSeriesLabelBoundsHorizontal(segments, label.Size, label.LabelPlacement, space, areaMapElement);
    var lme = LabelMapElement.Create(label, labelBounds);

    if (label.LabelPlacement is ILabelPlacementManual)
    {
      var anchoring = CalculateManualPlacementAnchoringHorizontal(segments, lme, space.Bounds);

      if (anchoring is not null)
        lme = lme.WithAnchoring(anchoring);
    }

    return lme;
  }

  /// <summary>
  /// Indexes segments[0] and segments[^1], so it needs at least one series with at least one
  /// segment; FindFullSeriesBoundsArea rejects empty series before calling.
  /// </summary>
  public static Rectangle CreateFullSeriesLabelBoundsHorizontal(
    ImmutableArray<SeriesSegmentData> segments,
    Size size,
    ILabelPlacement labelPlacement,
    HorizontalCategoricalPlotSpace space,
    AreaPlotMapElement areaMapElement)
  {
    switch (labelPlacement)
    {
      case LabelPlacementSeriesAutomatic:
        return CreateFullSeriesLabelBoundsAutomaticPlacement(space.Bounds, segments, size);

      case LabelPlacementSeriesOutside { Alignment: LabelSeriesOutsideAlignment.Near }:
        {
          // The start
          //
          var segments0 = segments[0];
          var firstSegment = segments0.Segments[0];
          // Vertical midpoint of the first segment; e.g. BasePoint.Y 200 and Point.Y 120 give 160,
          // and a 20-high label then starts at y = 150.
          var firstSegmentStart = firstSegment.BasePoint.Y + ((firstSegment.Point.Y - firstSegment.BasePoint.Y) / 2d);

          return new Rectangle(
            areaMapElement.Bounds.Left - c_labelOffset - size.Width,
            firstSegmentStart - (size.Height / 2d),
            size.Width,
            size.Height);
        }

      // Manual placements are checked after Near outside but are still matched here, because they
      // are separate pattern cases.
      case LabelPlacementManual x: return ManualPlacementModule.GetBoundsLabelPlacementManual(space.Bounds, size, x);
      case LabelPlacementManualPlotPosition x: return ManualPlacementModule.GetLabelBounds(space, size, x);
    }

    // The end
    //
    var segments1 = segments[segments.Length - 1];
    // Far outside and any unmatched placement place the label right of the area's bounds, centred
    // on the last segment's midpoint.
    var lastSegment = segments1.Segments[^1];
    var lastSegmentEnd = lastSegment.BasePoint.Y + ((lastSegment.Point.Y - lastSegment.BasePoint.Y) / 2d);

    return new Rectangle(
      areaMapElement.Bounds.Right + c_labelOffset,
      lastSegmentEnd - (size.Height / 2d),
      size.Width,
      size.Height);
  }

  /// <summary>
  /// Vertical-space counterpart of the horizontal area label, with the same rule of anchoring
  /// manual placements only.
  /// </summary>
  public static LabelMapElement? PlaceFullSeriesLabelVertical(
    ImmutableArray<SeriesSegmentData> segments,
    ChartLabel label,
    VerticalCategoricalPlotSpace space)
  {
    var labelBounds = CreateFullSeriesLabelBoundsVertical(segments, label.Size, label.LabelPlacement, space);
    var lme = LabelMapElement.Create(label, labelBounds);

    if (label.LabelPlacement is ILabelPlacementManual)
    {
      var anchoring = CalculateManualPlacementAnchoringVertical(segments, lme, space.Bounds);

      if (anchoring is not null)
        lme = lme.WithAnchoring(anchoring);
    }

    return lme;
  }

  /// <summary>
  /// Outside and unmatched placements centre the label horizontally on the first segment's
  /// midpoint, with the label's bottom edge at that point. Here the space origin is added to the
  /// segment coordinates; e.g. BasePoint (10,100), Point (10,40), origin (5,0) give centre (15,70),
  /// and a 20x10 label gives (5,60).
  /// </summary>
  public static Rectangle CreateFullSeriesLabelBoundsVertical(
    ImmutableArray<SeriesSegmentData> segments,
    Size size,
    ILabelPlacement placement,
    VerticalCategoricalPlotSpace space)
  {
    switch (placement)
    {
      case LabelPlacementSeriesAutomatic: return CreateFullSeriesLabelBoundsAutomaticPlacement(space.Bounds, segments, size);
      case LabelPlacementManual x: return ManualPlacementModule.GetBoundsLabelPlacementManual(space.Bounds, size, x);
      case LabelPlacementManualPlotPosition x: return ManualPlacementModule.GetLabelBounds(space, size, x);
      case LabelPlacementSeriesOutside:
      default: {
        var firstSegment = segments[0].Segments[0];

        var center = firstSegment.BasePoint + (Vector)space.Bounds.Point + (((firstSegment.Point - firstSegment.BasePoint) / 2d));

        return new Rectangle(center.X - (size.Width / 2d), center.Y - size.Height, size.Width, size.Height);
      }
    }
  }

  #endregion create labels 

  /// <summary>
  /// MaxByFast yields the maximal items, and ties keep only the first. With direction Right (1,0),
  /// the bar with the largest centre X wins; an empty input gives null.
  /// </summary>
  public static BarPoint? FindBarPointFurthestInDirection(IEnumerable<BarPoint> points, Vector placementDirection)
  {
    var furthestPoint = points.MaxByFast(x => Vector.Dot((Vector)x.Bounds.Center, placementDirection));
    return furthestPoint.Count > 0 ? furthestPoint[0] : null;
  }

  public static LinePoint? FindLinePointFurthestInDirection(IEnumerable<LinePoint> points, Vector placementDirection)
  {
    var furthestPoint = points.MaxByFast(x => Vector.Dot((Vector)x.Location, placementDirection));
    return furthestPoint.Count > 0 ? furthestPoint[0] : null;
  }

  public static AreaPoint? FindAreaPointFurthestInDirection(IEnumerable<AreaPoint> points, Vector placementDirection)
  {
    var furthestPoint = points.MaxByFast(x => Vector.Dot((Vector)x.Location, placementDirection));
    return furthestPoint.Count > 0 ? furthestPoint[0] : null;
  }

  /// <summary>
  /// Manual placements and Near outside look opposite to the chart direction, so for bars the label
  /// lands at the start side of the series.
  /// </summary>
  public static Vector FindPlacementDirection(ILabelPlacement labelPlacement, Vector chartDirection)
  {
    if (labelPlacement is ILabelPlacementManual)
      return chartDirection * -1d;
    else if (labelPlacement is LabelPlacementSeriesOutside x && x.Alignment is LabelSeriesOutsideAlignment.Near)
      return chartDirection * -1d;
    else
      return chartDirection;
  }

  /// <summary>
  /// Moves from the bar centre by half the bar size along each axis of the unit direction; e.g.
  /// direction (1,0) and a 20-wide bar centred at (100,200) give (110,200), the middle of its right
  /// edge.
  /// </summary>
  private static Point CalculateGlobalAnchor(BarPoint point, Vector placementDirection)
  {
    placementDirection = placementDirection.Normalized();
    var dirSize = placementDirection * (Vector)point.Bounds.Size / 2d;
    return point.Bounds.Center + dirSize;
  }

  /// <summary>
  /// Centre = anchor + (half label size + offset) per axis x direction; e.g. a 40x10 label with
  /// direction (1,0) moves (26,0), so from (110,200) the label spans x 116 to 156, leaving a gap of
  /// 6.
  /// </summary>
  private static Rectangle CreateFullSeriesLabelBounds(BarPoint barPoint, Vector placementDirection, Size labelSize)
  {
    var anchor = CalculateGlobalAnchor(barPoint, placementDirection);
    var moveAmount = ((Vector)labelSize / 2d + new Vector(c_labelOffset, c_labelOffset)) * placementDirection;
    return Rectangle.CenteredOn(anchor + moveAmount, labelSize);
  }

  /// <summary>
  /// The anchoring flag is set when the value is missing or close to zero. The priority vector is
  /// orthogonal to the chart direction and scaled by SeriesIndex + 1, so series 0 gets factor 1 and
  /// later series grow.
  /// </summary>
  private static LabelMapElement CreateFullSeriesLabelMapElement(
    BarPoint barPoint,
    ChartLabel label,
    Vector chartDirection)
  {
    var placementDirection = FindPlacementDirection(label.LabelPlacement, chartDirection);
    var bounds = CreateFullSeriesLabelBounds(barPoint, placementDirection, label.Size);
    var anchoring = LabelAnchoring.Create(CalculateGlobalAnchor(barPoint, placementDirection), bounds, barPoint.Value is null || barPoint.Value.Value.IsCloseTo(0d));
    return LabelMapElement.Create(label, bounds)
      .WithAnchoring(anchoring)
      .WithPriorityVector(chartDirection.CounterClockwiseOrthogonal() * (barPoint.SeriesIndex + 1));
  }

  /// <summary>
  /// Automatic elements are added to the map before manual ones. Series whose furthest bar cannot
  /// be found produce no label.
  /// </summary>
  private static IPlotArrangeMap CreateFullSeriesLabels(IPlotArrangeMap map,
    IEnumerable<(List<BarPoint> Points, ChartLabel Label)> labels,
    Vector chartDirection,
    IPlotSpace space)
  {
    var nonManual = new List<(List<BarPoint> Points, ChartLabel Label)>();
    var manual = new List<(List<BarPoint> Points, ChartLabel Label)>();

    // ForEach enumerates the caller's lazy query exactly once, sorting each entry into the manual
    // or automatic list.
    labels.ForEach(x => (x.Label.LabelPlacement is ILabelPlacementManual ? manual : nonManual).Add(x));

    var automaticPlacements = nonManual.Select(x =>
    {
      var bp = FindBarPointFurthestInDirection(x.Points, FindPlacementDirection(x.Label.LabelPlacement, chartDirection));
      return (bp, x.Label);
    }).Where(x => x.bp is not null)
    .Select(x => CreateFullSeriesLabelMapElement(x.bp!, x.Label, chartDirection));

    map = map.AddRange(automaticPlacements);

    var manualPlacement = manual.Select(x => CreateManual(x.Points, x.Label, space)).ExceptNulls();

    map = map.AddRange(manualPlacement);
    return map;
  }

  /// <summary>
  /// Returns null outside a categorical space, or for manual placements that are neither of the two
  /// handled types. The anchor goes to the bar whose centre is nearest the label, on the bar's edge
  /// facing the label.
  /// </summary>
  private static LabelMapElement? CreateManual(IEnumerable<BarPoint> points, ChartLabel label, IPlotSpace space)
  {
    if (space is not ICategoricalPlotSpace catSpace)
      return null;

    var bounds = label.LabelPlacement switch
    {
      LabelPlacementManual x => ManualPlacementModule.GetBoundsLabelPlacementManual(catSpace.Bounds, label.Size, x),
      LabelPlacementManualPlotPosition x => ManualPlacementModule.GetLabelBounds(catSpace, label.Size, x),
      _ => (Rectangle?)null
    };

    if (bounds is null)
      return null;

    var lme = LabelMapElement.Create(label, bounds.Value);
    var closestPoint = points.MinBy(x => (x.Bounds.Center - bounds.Value.Center).LengthSquared());

    if (closestPoint is not null)
    {
      // The flag passed here is true when the nearest bar's bounds do not overlap the label's
      // bounding box.
      var anchoring = LabelAnchoring.Create(closestPoint.Bounds.CalculateGlobalAnchorPoint(bounds.Value.Center - closestPoint.Bounds.Center), bounds.Value, !closestPoint.Bounds.CollidesWith(lme.BoundingBox));
      lme = lme.WithAnchoring(anchoring);
    }

    return lme;
  }

  /// <summary>
  /// Memoize keeps the filtered map from being enumerated twice, by FirstOrDefault and by the point
  /// selection. The first element's direction decides: Horizontal means Right, anything else means
  /// Down.
  /// </summary>
  private static Rectangle? FindFullSeriesBoundsColumnBar(
    IPlotArrangeMap arrangeMap,
    SeriesKey seriesKey,
    ILabelPlacement placement,
    Size labelSize)
  {
    var points = arrangeMap.OfType<ISeriesMapElement>()
      .Where(e => e.BarPoint.SeriesKey == seriesKey)
      .Memoize();

    var point = points.FirstOrDefault();

    if (point is null)
      return null;

    var seriesPoints = points.Select(e => e.BarPoint);
    var chartDirection = point.ChartDirection is ChartDirection.Horizontal ? Vector.Right : Vector.Down;

    return TryCreateFullSeriesLabelBounds(seriesPoints, placement, labelSize, chartDirection);
  }

  /// <summary>
  /// Uses only the first LinePlotMapElement in the map and supports horizontal categorical spaces
  /// only; a vertical space gives null.
  /// </summary>
  private static Rectangle? FindFullSeriesBoundsLine(
    IPlotArrangeMap arrangeMap,
    ICategoricalPlotSpace space,
    SeriesKey seriesKey,
    ILabelPlacement placement,
    Size labelSize)
  {
    var linePlotElement = arrangeMap.OfType<LinePlotMapElement>().FirstOrDefault();

    if (linePlotElement is null)
      return null;

    // A series is matched by the closest IPlotSeriesAnnotation on its first value's node key, so a
    // series without values never matches.
    var series = linePlotElement.ValuePoints.Series.FirstOrDefault(series =>
    {
      var point = series.Values.FirstOrDefault();
      var annotation = point?.NodeKey.GetClosestAnnotationOfType<IPlotSeriesAnnotation>();
      return annotation is not null && annotation.Key == seriesKey;
    });

    var pointsArray = series?.Values.ToImmutableArray();

    if (pointsArray is null)
      return null;

    if (space is HorizontalCategoricalPlotSpace catSpace)
      return CreateFullSeriesLabelBounds(pointsArray.Value, placement, labelSize, catSpace);

    return null;
  }

  private static Rectangle? FindFullSeriesBoundsArea(
    IPlotArrangeMap arrangeMap,
    ICategoricalPlotSpace space,
    SeriesKey seriesKey,
    ILabelPlacement placement,
    Size labelSize)
  {
    // Uses only the first AreaPlotMapElement. A series is matched through the node key of its
    // first segment across all of its segment data.
    var areaMapElement = arrangeMap.OfType<AreaPlotMapElement>().FirstOrDefault();

    if (areaMapElement is null)
      return null;

    var series = areaMapElement.Series.FirstOrDefault(series =>
    {
      var nodeKey = series.SelectMany(x => x.Segments).Select(x => x.NodeKey).FirstOrDefault();
      var annotation = nodeKey?.GetClosestAnnotationOfType<IPlotSeriesAnnotation>();
      return annotation is not null && annotation.Key == seriesKey;
    });

    // FirstOrDefault over immutable arrays yields a default array when nothing matches, so this
    // check rejects both no match and an empty series.
    if (series.IsDefaultOrEmpty)
      return null;

    if (space is HorizontalCategoricalPlotSpace hSpace)
      return CreateFullSeriesLabelBoundsHorizontal(series, labelSize, placement, hSpace, areaMapElement);

    if (space is VerticalCategoricalPlotSpace vSpace)
      return CreateFullSeriesLabelBoundsVertical(series, labelSize, placement, vSpace);

    return null;
  }

  /// <summary>
  /// Centres the label on the tallest segment, measured by squared base-to-top length, then keeps
  /// it 4 units inside 0..bounds.Width. E.g. a 40-wide label centred at x = 10 has its left edge at
  /// -10 and is shifted right by 14.
  /// </summary>
  private static Rectangle CreateFullSeriesLabelBoundsAutomaticPlacement(Rectangle bounds, ImmutableArray<SeriesSegmentData> segments, Size size)
  {
    var selectedSegment = segments
    .SelectMany(x => x.Segments.Select(segment => (segment, x.Style)))
    .MaxBy(x => (x.segment.Point - x.segment.BasePoint).LengthSquared());

    var center = selectedSegment.segment.BasePoint + (selectedSegment.segment.Point - selectedSegment.segment.BasePoint) / 2d;
    var labelBounds = new Rectangle(center.X - size.Width / 2d, center.Y - size.Height / 2d, size.Width, size.Height);

    if (labelBounds.Right > bounds.Width - 4d)
      labelBounds = labelBounds.Offset(new Vector(bounds.Width - 4d - labelBounds.Right, 0d));

    if (labelBounds.Left < 4d)
      labelBounds = labelBounds.Offset(new Vector(4d - labelBounds.Left, 0d));

    // SkipWhile and TakeWhile rely on segments ordered by increasing X and keep the run whose
    // points fall under the label. Prepending the chosen segment keeps Average from ever seeing an
    // empty set; e.g. midpoints 100 (chosen), 100 and 80 give y ≈ 93.3.
    var y = ((segments.SelectMany(x => x.Segments)
      .SkipWhile(x => x.Point.X < labelBounds.Left)
      .TakeWhile(x => x.Point.X < labelBounds.Right)
      .Memoize())
      .Prepend(selectedSegment.segment))
      .Average(x => (x.Point.Y + x.BasePoint.Y) / 2d);

    return labelBounds.WithY(y - size.Height / 2d);
  }

  /// <summary>
  /// Anchors a manually placed area label in a horizontal space. A label outside the space bounds
  /// is anchored to the nearest segment; otherwise the area's outline at the label centre decides.
  /// </summary>
  private static LabelAnchoring? CalculateManualPlacementAnchoringHorizontal(
    ImmutableArray<SeriesSegmentData> segments,
    LabelMapElement lme,
    Rectangle spaceBounds)
  {
    var labelBounds = lme.Bounds;

    var segmentPoints = segments.SelectMany(x => x.Segments).Memoize();

    if (!segmentPoints.Any())
      return null;

    // The closest segment to the label
    //
    var closestSegment = segmentPoints
      .MinBy(x => (x.Point - labelBounds.Center).LengthSquared());

    // For a label centre outside the space, the anchor takes the nearest segment's X, and the
    // label's centre Y is clamped to that segment's top-to-base span.
    if (!spaceBounds.Contains(labelBounds.Center))
    {
      var (top, bottom) = MathUtility.MinMax(closestSegment.Point.Y, closestSegment.BasePoint.Y);
      return LabelAnchoring.Create(new Point(closestSegment.Point.X, labelBounds.CenterY.Clamp(top, bottom)), labelBounds, true);
    }

    // The two closest vector path segment that contain the label horizontally
    //
    var firstSegment = segmentPoints
      .SelectMany(x => x.Top)
      .FirstOrDefault(x => x.StartPoint.X <= labelBounds.Center.X && x.EndPoint.X >= labelBounds.Center.X);

    // Bottom path segments run right to left, so their start is at or right of the centre and
    // their end at or left of it.
    var secondSegment = segmentPoints
      .SelectMany(x => x.Bottom)
      .FirstOrDefault(x => x.StartPoint.X >= labelBounds.Center.X && x.EndPoint.X <= labelBounds.Center.X);

    // No anchoring when the area outline has no top or bottom segment spanning the label centre.
    if (firstSegment is null || secondSegment is null)
      return null;

    // The points on the other two segments
    //
    var pt1 = LerpPointOnHorizontalLine(firstSegment.StartPoint, firstSegment.EndPoint, labelBounds.Center.X);
    // The bottom segment is passed end first, matching the left-to-right order of the top call;
    // the interpolation gives the same point for either order.
    var pt2 = LerpPointOnHorizontalLine(secondSegment.EndPoint, secondSegment.StartPoint, labelBounds.Center.X);

    // Both tests hold when the label centre lies between the upper and lower outline at its X,
    // i.e. on the filled area, so no leader line is wanted.
    if ((pt1.Y <= labelBounds.Center.Y) && (pt2.Y >= labelBounds.Center.Y))
    {
      // There's not enough room between the bars to place the label
      //
      return null;
    }

    // Anchor at the nearest segment's X, with the label centre's Y limited to that segment's span.
    return LabelAnchoring.Create(new Point(closestSegment.Point.X, labelBounds.Center.Y.Clamp(closestSegment.Point.Y, closestSegment.BasePoint.Y)), labelBounds, true);
  }

  /// <summary>
  /// Same steps as the horizontal version, with X and Y swapped: the outline test uses the label
  /// centre's Y, and the anchor keeps the nearest segment's Y.
  /// </summary>
  private static LabelAnchoring? CalculateManualPlacementAnchoringVertical(
    ImmutableArray<SeriesSegmentData> segments,
    LabelMapElement lme,
    Rectangle spaceBounds)
  {
    var labelBounds = lme.Bounds;

    var segmentPoints = segments.SelectMany(x => x.Segments).Memoize();

    if (!segmentPoints.Any())
      return null;

    // The closest segment to the label
    //
    var closestSegment = segmentPoints
      .MinBy(x => (x.Point - labelBounds.Center).LengthSquared());

    if (!spaceBounds.Contains(labelBounds.Center))
    {
      var (left, right) = MathUtility.MinMax(closestSegment.Point.X, closestSegment.BasePoint.X);
      return LabelAnchoring.Create(new Point(labelBounds.CenterX.Clamp(left, right), closestSegment.Point.Y), labelBounds, true);
    }

    // The two closest vector path segment that contain the label vertically
    //
    var firstSegment = segmentPoints
      .SelectMany(x => x.Top)
      .FirstOrDefault(x => x.StartPoint.Y <= labelBounds.Center.Y && x.EndPoint.Y >= labelBounds.Center.Y);

    // Bottom path segments run from larger Y to smaller Y here, so their start is at or below the
    // centre.
    var secondSegment = segmentPoints
      .SelectMany(x => x.Bottom)
      .FirstOrDefault(x => x.StartPoint.Y >= labelBounds.Center.Y && x.EndPoint.Y <= labelBounds.Center.Y);

    if (firstSegment is null || secondSegment is null)
      return null;

    // The points on the other two segments
    //
    var pt1 = LerpPointOnVerticalLine(firstSegment.StartPoint, firstSegment.EndPoint, labelBounds.Center.Y);
    var pt2 = LerpPointOnVerticalLine(secondSegment.EndPoint, secondSegment.StartPoint, labelBounds.Center.Y);

    // True when the label centre lies between the two outline points on this row, i.e. inside the
    // area fill.
    if ((pt1.X <= labelBounds.Center.X) && (pt2.X >= labelBounds.Center.X))
    {
      // There's not enough room between the bars to place the label
      //
      return null;
    }

    return LabelAnchoring.Create(new Point(labelBounds.Center.X.Clamp(closestSegment.Point.X, closestSegment.BasePoint.X), closestSegment.Point.Y), labelBounds, true);
  }

  /// <summary>
  /// Linear interpolation on a segment at a given X; e.g. start (0,10), end (20,30), x = 5 gives
  /// ratio 0.25 and point (5,15), while x = -3 clamps to (0,10).
  /// </summary>
  private static Point LerpPointOnHorizontalLine(Point lineStart, Point lineEnd, double xValue)
  {
    var (left, right) = MathUtility.MinMax(lineStart.X, lineEnd.X);

    // Intersection point on the line can't be horizontally further left or right
    // than the start or end of the "actual" line segment. So clamp against hem.
    //
    var x = xValue.Clamp(left, right);

    // Start and end x values of the line
    //
    var lineLength = Math.Abs(lineEnd.X - lineStart.X);

    // A zero-width segment returns its start, avoiding a division by zero.
    if (lineLength.IsCloseTo(0d))
      return lineStart;

    // The mod that the intersection point divides the line into
    //
    var interpolatedMod = Math.Abs(x - lineStart.X) / lineLength;

    // The y-value at the divison on the line
    //
    var y = MathUtility.Lerp(lineStart.Y, lineEnd.Y, interpolatedMod);
    return new Point(x, y);
  }

  /// <summary>
  /// Vertical counterpart of the horizontal interpolation; e.g. start (4,0), end (8,40), y = 10
  /// gives ratio 0.25 and point (5,10).
  /// </summary>
  private static Point LerpPointOnVerticalLine(Point lineStart, Point lineEnd, double yValue)
  {
    var (top, bottom) = MathUtility.MinMax(lineStart.Y, lineEnd.Y);

    // Intersection point on the line can't be vertically further up or down
    // than the start or end of the "actual" line segment. So clamp against hem.
    //
    var y = yValue.Clamp(top, bottom);

    // Start and end y values of the line
    //
    var lineLength = Math.Abs(lineEnd.Y - lineStart.Y);

    // A zero-height segment returns its start, avoiding a division by zero.
    if (lineLength.IsCloseTo(0d))
      return lineStart;

    // The mod that the intersection point divides the line into
    //
    var interpolatedMod = Math.Abs(y - lineStart.Y) / lineLength;

    // The x-value at the divison on the line
    //
    var x = MathUtility.Lerp(lineStart.X, lineEnd.X, interpolatedMod);
    return new Point(x, y);
  }

  #endregion Methods 
}
