/*
 * A line plot's drawable element. On construction it turns each series of value points into line
 * segment geometry, either smooth or straight, and keeps the result in Series. Its bounds are the
 * plot space's bounds. Render emits one path per segment, placed at the space bounds' Point
 * shifted by the offset, stroked with that segment's own style and given a transparent fill.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;

using Rectangle = Dratanor.Library.Geometry.Rectangle;
using Vector = Dratanor.Library.Geometry.Vector;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed class LinePlotMapElement :
  ILinePlotMapElement
{
  public LinePlotMapElement(
    ValuePointContainer<LinePoint> valuePoints,
    ICategoricalPlotSpace space,
    ChartDirection chartDirection,
    PlotDefinitionKey plotDefinitionKey,
    int primaryIndex)
  {
    ValuePoints = valuePoints;
    Space = space;
    ChartDirection = chartDirection;
    PlotDefinitionKey = plotDefinitionKey;
    PrimaryIndex = primaryIndex;
    Series = CreateSeries(valuePoints, space, chartDirection);
  }

  public Rectangle BoundingBox => Bounds;

  public Rectangle Bounds => Space.Bounds;

  public ChartDirection ChartDirection { get; }

  public PlotDefinitionKey PlotDefinitionKey { get; }

  public int PrimaryIndex { get; }

  public IEnumerable<Rectangle> Primitives { get { yield return BoundingBox; } }
  /// <summary>
  /// The outer array holds one entry per non-empty value series, and each inner array holds the
  /// segment data built for that series.
  /// </summary>
  public ImmutableArray<ImmutableArray<LineSeriesSegmentData>> Series { get; }
  public ICategoricalPlotSpace Space { get; }
  public ValuePointContainer<LinePoint> ValuePoints { get; }

  public bool IsSame(ICollidablePlotElement other) => other == this;

  public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
  {
    var xxs = ImmutableArray.CreateBuilder<IRenderArtifact>();

    // Series is flattened, so segments from every series are drawn in one pass, each layered by
    // its own style's ZOrder.
    foreach (var series in this.Series.SelectMany(x => x))
    {
      var lps = series.Style;
      var renderArtifact =
        new PathArtifact(
          Space.Bounds.Point + offset,
          1,
          lps.ZOrder,
          new SolidColorBrush(global::Grunt.Chromatics.Colors.Transparent),
          lps.LineDashStyle,
          Pen.Create(lps.LineColor, lps.LineThickness),
          series.Geometry);

      xxs.Add(renderArtifact);
    }

    return xxs;
  }

  private static ImmutableArray<ImmutableArray<LineSeriesSegmentData>> CreateSeries(
    ValuePointContainer<LinePoint> valuePoints,
    ICategoricalPlotSpace space,
    ChartDirection chartDirection)
  {
    var valuePointSeries = valuePoints.Series;
    var lineSeriesList = ImmutableArray.CreateBuilder<ImmutableArray<LineSeriesSegmentData>>();

    foreach (var series in valuePointSeries)
    {
      // The first value's style decides smoothness for the whole series. A series with no values
      // is skipped, so Series can hold fewer entries than the value series, and its indexes need
      // not match theirs.
      var linePoint = series.Values.FirstOrDefault();
      if (linePoint == null)
        continue;

      if (linePoint.Style.SmoothLine)

        lineSeriesList.Add(
          ImmutableArray.Create(
            LineRenderingModule.RenderSmoothLines(
              series,
              space,
              chartDirection).ToArray()));
      else
        lineSeriesList.Add(
          ImmutableArray.Create(
            LineRenderingModule.RenderHardLine(
              series,
              space).ToArray()));
    }

    return lineSeriesList.ToImmutable();
  }
}
