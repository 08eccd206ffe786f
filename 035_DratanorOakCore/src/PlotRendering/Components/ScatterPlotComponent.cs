/*
 * Builds the arrange map for a scatter plot. Each data point with both coordinates becomes a
 * circle whose area grows with the magnitude of its value. While placing points it collects flags
 * for values that fall beyond the axis ranges, and uses them to add clipping lines. Labels, axes,
 * gridlines, origin lines, axis breaks, axis titles and auxiliary shapes are then added to the
 * map. Arrange drives the sequence CreateSeries, then CreatePointsForSeries, then CreatePoint,
 * using one size factor from ComposeScaleFactor. Each step hands the map it returns to the next
 * step, so the order of steps decides what automatic label placement must avoid.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Foundation;
using Dratanor.Elements;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public sealed class ScatterPlotComponent: IPlotVectorComponent
{
    /// <summary>
    /// Gap in plot units between a point's bounds and a label placed beside, above or below it.
    /// </summary>
    private const double c_margin = 4.0;

    /// <summary>
    /// Adds the left/right axes only when the vertical value axis has a non-zero resolution, and
    /// the bottom/top axes only when the horizontal one does. A missing axis pair or a zero
    /// resolution leaves the map unchanged.
    /// </summary>
    public static IPlotArrangeMap ArrangeAxes(IPlotArrangeMap arrangeMap, ValuePlotSpace space, ValueSpaceVector vector)
    {
        if(vector.LeftAxis is not null || vector.RightAxis is not null)
        {
            if(space.VerticalValueAxis.Resolution != 0)
            {
                arrangeMap = ValueAxisHorizontalComponent.Arrange(space, arrangeMap, vector.LeftAxis, vector.RightAxis);
            }
        }
        if(vector.BottomAxis is not null || vector.TopAxis is not null)
        {
            if(space.HorizontalValueAxis.Resolution != 0)
            {
                arrangeMap = ValueAxisVerticalComponent.Arrange(space, arrangeMap, vector.BottomAxis, vector.TopAxis);
            }
        }
        return arrangeMap;
    }
    
    /// <summary>
    /// Horizontal gridlines use the vertical value axis and vertical gridlines use the horizontal
    /// one. Each line spans the whole plot bounds at one major tick position from ValueAxisGuide.
    /// Origin lines are added afterwards and only when the origin lies strictly inside the value
    /// range.
    /// </summary>
    public static IPlotArrangeMap ArrangeGridlines(IPlotArrangeMap map, ValuePlotSpace space, ValueSpaceVector vector)
    {
        var bounds = space.Bounds;
        // A missing gridline style yields true through the null-coalescing, so no gridlines are
        // drawn. The same happens when the thickness is zero or within tolerance of zero.
        if((vector.HorizontalGridlines?.LineThickness.IsLessThanOrCloseTo(0.0) ?? true) == false)
        {
            var x1 = bounds.Left;
            var x2 = bounds.Right;
            var y = space.Origo.Y;
            // The axis extreme is passed to the guide only when the axis line on that side has a
            // positive thickness; otherwise the value stays null.
            double? topLoc = null;
            if(vector.TopAxis?.Style.LineThickness > 0.0)
            {
                topLoc = space.VerticalValueAxis.MaxValue;
            }
            var hOrigo = vector.HorizontalOrigoLine?.LineThickness ?? 0.0;
            double? bottomLoc = null;
            if(vector.BottomAxis?.Style.LineThickness > 0.0)
            {
                bottomLoc = space.VerticalValueAxis.MinValue;
            }
            var axis = new ValueAxisGuide(space.VerticalValueAxis,
                                          ChartDirection.Horizontal,
                                          y,
                                          hOrigo > 0.0,
                                          bottomLoc,
                                          topLoc);
            // Each tick value becomes the y of a line running from the left edge to the right edge
            // of the bounds.
            var mapElements = axis.GetMajorTickmarks().Select(value => new GridlineMapElement(new Point(x1, value), new Point(x2, value), vector.HorizontalGridlines, ChartDirection.Horizontal));
            map = map.AddRange(mapElements);
        }
        if((vector.VerticalGridlines?.LineThickness.IsLessThanOrCloseTo(0.0) ?? true) == false)
        {
            var y1 = bounds.Top;
            var y2 = bounds.Bottom;
            var x = space.Origo.X;
            double? leftLoc = null;
            if(vector.LeftAxis?.Style.LineThickness > 0.0)
            {
                leftLoc = space.HorizontalValueAxis.MinValue;
            }
            var vOrigo = vector.HorizontalOrigoLine?.LineThickness ?? 0.0;
            double? rightLoc = null;
            if(vector.RightAxis?.Style.LineThickness > 0.0)
            {
                rightLoc = space.HorizontalValueAxis.MaxValue;
            }

            var axis = new ValueAxisGuide(space.HorizontalValueAxis,
                                          ChartDirection.Vertical,
                                          x,
                                          vOrigo > 0.0,
                                          leftLoc,
                                          rightLoc);
            // Each tick value becomes the x of a line running from the top edge to the bottom edge
            // of the bounds.
            var mapElements = axis.GetMajorTickmarks().Select(value => new GridlineMapElement(new Point(value, y1), new Point(value, y2), vector.VerticalGridlines, ChartDirection.Vertical));
            map = map.AddRange(mapElements);
        }
        if(vector.HorizontalOrigoLine is not null)
        {
            var x1 = bounds.Left;
            var x2 = bounds.Right;
            var y = space.Origo.Y;
            var min = space.VerticalUnclippedPosition(space.VerticalValueAxis.MinValue);
            var max = space.VerticalUnclippedPosition(space.VerticalValueAxis.MaxValue);
            // The origin y must be fuzzily below the maximum's position and above the minimum's,
            // which assumes the minimum maps to a larger y than the maximum. An origin on or near
            // either edge draws no line.
            if(!y.IsGreaterThanOrCloseTo(min) && !y.IsLessThanOrCloseTo(max))
            {
                map = map.Add(new OrigoLineMapElement(vector.HorizontalOrigoLine, new Point(x1, y), new Point(x2, y), ChartDirection.Horizontal));
            }
        }
        if(vector.VerticalOrigoLine is not null)
        {
            var y1 = bounds.Top;
            var y2 = bounds.Bottom;
            var x = space.Origo.X;
            var min = space.HorizontalUnclippedPosition(space.HorizontalValueAxis.MinValue);
            var max = space.HorizontalUnclippedPosition(space.HorizontalValueAxis.MaxValue);
            // The horizontal test runs the other way: x must lie strictly between the minimum's
            // position and the maximum's, with edge values within tolerance excluded.
            if(!x.IsLessThanOrCloseTo(min) && !x.IsGreaterThanOrCloseTo(max))
            {
                map = map.Add(new OrigoLineMapElement(vector.VerticalOrigoLine, new Point(x, y1), new Point(x, y2), ChartDirection.Vertical));
            }
        }
        return map;
    }
    
    /// <summary>
    /// Looks only at the first configured break and resolves it against the vector's series only
    /// when its state is Manual; every other state gives null.
    /// </summary>
    public static AxisBreak? CalculateAxisBreak(ValueSpaceVector vector, double resolution, ChartDirection chartDirection)
    {
        var firstAxisBreak = vector.AxisBreaks.FirstOrDefault();
        if(firstAxisBreak.State == AxisBreakMode.Manual)
        {
            var defaultSize = AxisBreakSizeCalculator.DefaultValueSpaceSize();
            return DefaultAxisBreakResolver.Resolve(vector.Series, firstAxisBreak, resolution, defaultSize, chartDirection);
        }
        return null;
    }

    /// <summary>
    /// True only when the value is clearly below min or clearly above max; values within tolerance
    /// of either endpoint count as inside.
    /// </summary>
    public static bool IsOutsideRangeFuzzy(double value, double min, double max)
        => !(value.IsGreaterThanOrCloseTo(min) && value.IsLessThanOrCloseTo(max));

    /// <summary>
    /// Draws a marker line on each plot edge where points were clipped. Horizontal clipping at the
    /// minimum uses the left edge and at the maximum the right edge. Vertical clipping at the
    /// minimum uses the bottom edge and at the maximum the top edge. Each line receives the
    /// thicknesses of the two axes it runs between.
    /// </summary>
    public static IPlotArrangeMap ArrangeAxisClipping(IPlotArrangeMap map, ValuePlotSpace space, ValueSpaceVector vector, ClippingLocation horizontalAxisClipping, ClippingLocation verticalAxisClipping)
    {
        var bounds = space.Bounds;
        if(horizontalAxisClipping.HasFlag(ClippingLocation.Minimum))
        {
            var p1 = new Point(bounds.Left, bounds.Top);
            var p2 = p1 + new Vector(0.0, bounds.Height);
            map = map.Add(new ClippingLineMapElement(p1, p2, vector.TopAxis?.Style.LineThickness ?? 0.0,
                                                             vector.BottomAxis?.Style.LineThickness ?? 0.0,
                                                             vector.HorizontalClippingAxis));
        }
        if(horizontalAxisClipping.HasFlag(ClippingLocation.Maximum))
        {
            var p1 = new Point(bounds.Right, bounds.Top);
            var p2 = p1 + new Vector(0.0, bounds.Height);
            map = map.Add(new ClippingLineMapElement(p1, p2, vector.TopAxis?.Style.LineThickness ?? 0.0,
                                                             vector.BottomAxis?.Style.LineThickness ?? 0.0,
                                                             vector.HorizontalClippingAxis));
        }
        if(verticalAxisClipping.HasFlag(ClippingLocation.Minimum))
        {
            var p1 = new Point(bounds.Left, bounds.Bottom);
            var p2 = p1 + new Vector(bounds.Width, 0.0);
            map = map.Add(new ClippingLineMapElement(p1, p2, vector.LeftAxis?.Style.LineThickness ?? 0.0,
                                                             vector.RightAxis?.Style.LineThickness ?? 0.0,
                                                             vector.VerticalClippingAxis));
        }
        if(verticalAxisClipping.HasFlag(ClippingLocation.Maximum))
        {
            var p1 = new Point(bounds.Left, bounds.Top);
            var p2 = p1 + new Vector(bounds.Width, 0.0);
            map = map.Add(new ClippingLineMapElement(p1, p2, vector.LeftAxis?.Style.LineThickness ?? 0.0,
                                                             vector.RightAxis?.Style.LineThickness ?? 0.0,
                                                             vector.VerticalClippingAxis));
        }
        // Records the clipping flags on the map against the bottom axis, or the top when there is
        // no bottom, and against the left axis, or the right when there is no left.
        return map.WithAxisClipping(vector.BottomAxis ?? vector.TopAxis, horizontalAxisClipping)
                  .WithAxisClipping(vector.LeftAxis ?? vector.RightAxis, verticalAxisClipping);
    }

    /// <summary>
    /// Requires a label and throws when the point has none; ArrangeLabels filters those points out
    /// first. When no position fits, the label is dropped and the map is returned unchanged.
    /// </summary>
    private static IPlotArrangeMap ArrangeLabel(IPlotArrangeMap map, Rectangle vectorSpaceBounds, ScatterSeriesData pointData)
    {
        var label = pointData.Label ?? throw new InvalidOperationException("No chart label");
        var size = label.Size;
        var pointBounds = pointData.Bounds;
        var newBounds = FindLabelBounds(map, vectorSpaceBounds, label.LabelPlacement, size, pointBounds);
        if(newBounds is null)
        {
            return map;
        }

        LabelMapElement labelElement;
        // For manual placement, FindLabelBounds never returns null, so its result only passes the
        // null check; the element itself is built from the measured label size.
        if(label.LabelPlacement is LabelPlacementManualRelative manualPlacement)
        {
            labelElement = CreateManualLabelMapElement(label, pointBounds, manualPlacement.Offset);
        }
        else
        {
            labelElement = LabelMapElement.Create(label, newBounds.Value);
        }

        return map.Add(labelElement);
    }
    /// <summary>
    /// Labels are placed one at a time, and each placed label is already in the map when the next
    /// one looks for room. Sorting on the tuple places labels that are not series-automatic first,
    /// because false orders before true; within each group, narrower points come first.
    /// </summary>
    private static IPlotArrangeMap ArrangeLabels(IPlotArrangeMap map, Rectangle vectorSpaceBounds, ImmutableArray<ImmutableArray<ScatterSeriesData>> series)
    {
        return series.SelectMany(x => x)
                     .Where(x => x.Label != null)
                     // Arrange the smallest elements first so that they are arranged first
                     .OrderBy(x => (x.Label!.LabelPlacement is LabelPlacementSeriesAutomatic, x.Bounds.Width))
                     .Aggregate(map, (a, x) => ArrangeLabel(a, vectorSpaceBounds, x));
    }
    /// <summary>
    /// The sum counts a point without a value as 1.0, the same default CreatePoint uses for the
    /// radius. Points lacking coordinates or lying outside the bounds are still included in the
    /// sum.
    /// </summary>
    private static double? CalculateAutoSizeFactor(ValueSpaceVector vector, Rectangle vectorSpaceBounds)
    {
        // Returns null when no point carries a size value, so ComposeScaleFactor falls back to a
        // fixed radius.
        if(!vector.Series.SelectMany(x => x.Points).Any(x => x.Value.HasValue))
        {
            return null;
        }
        var size = vectorSpaceBounds.Width * vectorSpaceBounds.Height;
        var vals = vector.Series.SelectMany(x => x.Points)
                         .Select(x => Math.Abs(x.Value ?? 1.0))
                         .DefaultIfEmpty(1.0)
                         .Sum();
        // Chooses a factor so the circles together cover about a tenth of the plot area. With
        // radius sqrt(|v|/π)*f each circle has area |v|*f², so the sum over all values is f² * vals; f
        // = sqrt(0.1 * size / vals). Example: a 200x100 area with values summing to 20 gives
        // sqrt(0.1 * 20000 / 20) = 10. Values are summed as magnitudes to match the radii, but a
        // sum of exactly zero gives infinity.
        return Math.Sqrt(Math.Abs(0.1 * size / vals));
    }

    /// <summary>
    /// With no values at all, the factor is 3·√π ≈ 5.317. CreatePoint then gives every point
    /// √(1/π)·5.317 = 3, i.e. a 6-unit circle, and the manual size factor is ignored.
    /// </summary>
    private static double ComposeScaleFactor(ValueSpaceVector vector, Rectangle vectorSpaceBounds, double manualSizeFactor)
    {
        var autoSizeFactor = CalculateAutoSizeFactor(vector, vectorSpaceBounds);
        if(autoSizeFactor is null)
        {
            return 3.0 / Math.Sqrt(1.0 / Math.PI);
        }
        return autoSizeFactor.Value * manualSizeFactor;
    }

    /// <summary>
    /// The label is centred on the point centre plus the manual offset plus half the measured label
    /// size, so the offset places the label's top-left corner. Example: centre (50,50), offset
    /// (10,0) and a 20×10 label give centre (70,55), i.e. top-left (60,50), which matches
    /// FindLabelBounds' manual case.
    /// </summary>
    private static LabelMapElement CreateManualLabelMapElement(ChartLabel label, Rectangle pointBounds, Vector manualOffset)
    {
        var labelSize = label.Element.Measure(Size.Infinite).DesiredSize;
        var offset = manualOffset + (Vector)labelSize / 2.0;
        var labelBounds = Rectangle.CenteredOn(pointBounds.Center + offset, labelSize);
        var mapElement = LabelMapElement.Create(label, labelBounds);
        // An anchor line to the point's circle is drawn only when the label does not overlap the
        // point's bounds. The circle's radius is half the bounds width.
        if(!pointBounds.CollidesWith(labelBounds))
        {
            mapElement = mapElement.WithAnchoring(LabelAnchoring.Create(new Circle(pointBounds.Center, pointBounds.Width / 2.0), labelBounds, drawLine: true));
        }
        return mapElement;
    }

    /// <summary>
    /// Points missing either coordinate are skipped and report no clipping. All other points report
    /// their clipping flags even when they are dropped, so clipping lines still appear for them.
    /// </summary>
    private static (ScatterSeriesData? seriesData, ClippingLocation horizontal, ClippingLocation vertical) CreatePoint(Rectangle bounds, ValuePlotSpace plotSpace, PlotDataPoint2 dp, double sizeFactor)
    {
        if(!dp.Primary.HasValue || !dp.Secondary.HasValue)
        {
            return (null, ClippingLocation.None, ClippingLocation.None);
        }
        var primaryValue = dp.Primary.Value; var secondaryValue = dp.Secondary.Value;
        
        var primaryLocation = plotSpace.HorizontalUnclippedPosition(primaryValue);
        var clippingHorizontal = plotSpace.HorizontalClippingLocation(primaryValue);
        var secondaryLocation = plotSpace.VerticalUnclippedPosition(secondaryValue);
        var clippingVertical = plotSpace.VerticalClippingLocation(secondaryValue);
        var value = dp.Value ?? 1.0;

        value = Math.Abs(value);
        // Radius = √(|v|/π)·factor, so the circle's area is proportional to |v|. Example: v = 4π
        // and factor 2 give a radius of 4.
        value = Math.Sqrt(value / Math.PI) * sizeFactor;
        
        var point = new Point(primaryLocation, secondaryLocation);
        // The point is kept when its centre lies within the bounds grown by its radius, so a
        // circle that still reaches into the plot survives. Example: a right edge at 100 with
        // radius 5 keeps a centre at 103.
        if(!bounds.Inflate(value).Contains(point))
        {
            return (null, clippingHorizontal, clippingVertical);
        }
        
        // The bounds are the circle's square box, so Width is the diameter; later sorting and
        // label placement both use it.
        return (new ScatterSeriesData(Rectangle.CenteredOn(point, new Size(value * 2.0, value * 2.0)), dp.Style, dp.NodePath, dp.Label), clippingHorizontal, clippingVertical);
    }

    private static (ImmutableArray<ScatterSeriesData> series, ClippingLocation horizontal, ClippingLocation vertical) CreatePointsForSeries(ValuePlotSpace plotSpace, Rectangle bounds, ValueSpaceSeries series, double sizeFactor)
    {
        // The projected sequence is enumerated three times below: once for points and once for
        // each clipping direction.
        var points = series.Points
                           .Select(p => CreatePoint(bounds, plotSpace, p, sizeFactor))
                           .Memoize();
        var seriesPoints = points.Select(x => x.seriesData)
                                   .ExceptNulls()
                                   .ToImmutableArray();
        // Flags are OR-ed across all points, so one point beyond a limit sets that flag for the
        // whole series. An empty series yields None.
        var horizontalClipping = points.Select(x => x.horizontal)
                                       .Aggregate(ClippingLocation.None, (a, x) => a | x);
        var verticalClipping = points.Select(x => x.vertical)
                                     .Aggregate(ClippingLocation.None, (a, x) => a | x);
        
        return (seriesPoints, horizontalClipping, verticalClipping);
    }
    
    private static (ImmutableArray<ImmutableArray<ScatterSeriesData>> Series,
                    ClippingLocation horizontalClipping, ClippingLocation verticalClipping) CreateSeries(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        // Arrange already checks these types before calling, so the exception and the cast below
        // are reached only from other callers.
        if(vectorPackage.PlotVector is not ValueSpaceVector vector)
        {
            throw new ArgumentException(nameof(vectorPackage.PlotVector));
        }
        var plotSpace = (ValuePlotSpace) vectorPackage.Space;
        var bounds = plotSpace.Bounds;

        // A missing scatter plot or size factor gives a manual factor of 1.0.
        var manualSizeFactor = plotPackage.Plot.As<ScatterPlot>().PipeNullable(x => x.SizeFactor) ?? 1.0;
        var sizeFactor = ComposeScaleFactor(vector, bounds, manualSizeFactor);
        var values = vector.Series
                           .Select(x => CreatePointsForSeries(plotSpace, bounds, x, sizeFactor))
                           .Memoize();
        // Series keep their input order, and clipping flags are OR-ed across series as they are
        // within a series.
        var series = values.Select(x => x.series).ToImmutableArray();
        var horizontalClip = values.Select(x => x.horizontal)
                                   .Aggregate(ClippingLocation.None, (a, x) => a | x);
        var verticalClip = values.Select(x => x.vertical)
                                 .Aggregate(ClippingLocation.None, (a, x) => a | x);
        
        return (series, horizontalClip, verticalClip);
    }

    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        // Any other plot kind, space or vector returns the package untouched, so this component
        // can be run against every vector.
        if(plotPackage.Plot is not ScatterPlot || vectorPackage.Space is not ValuePlotSpace space)
        {
            return vectorPackage;
        }
        
        if(vectorPackage.PlotVector is not ValueSpaceVector vector)
        {
            return vectorPackage;
        }

        var map = vectorPackage.ArrangeMap;

        var (series, horizontalClip, verticalClip) = CreateSeries(plotPackage, vectorPackage);
        
        // Larger circles are added before smaller ones. All points go in before the labels, so
        // automatic labels avoid them.
        map = series.Select(x => x).SelectMany(x => x).OrderByDescending(x => x.Bounds.Width).Aggregate(map, (a, x) => a.Add(ScatterPointMapElement.Create(x, space.Bounds)));

        // Clipping lines also enter the map before labels, while axes, gridlines and later
        // elements come after and are not avoided by label placement.
        map = ArrangeAxisClipping(map, space, vector, horizontalClip, verticalClip);
        map = ArrangeLabels(map, space.Bounds, series);
        map = ArrangeAxes(map, space, vector);
        map = ArrangeGridlines(map, space, vector);
        // Vertical breaks are applied to the left/right axes and horizontal breaks to the
        // top/bottom axes.
        map = AxisBreakModule.ArrangeAxisBreaks(map, space, space.VerticalValueAxis, ChartDirection.Vertical, [vector.LeftAxis, vector.RightAxis]);
        map = AxisBreakModule.ArrangeAxisBreaks(map, space, space.HorizontalValueAxis, ChartDirection.Horizontal, [vector.TopAxis, vector.BottomAxis]);
        map = new LayoutAxisTitleLabelProcessor().Process(map);
        map = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(map, vectorPackage);

        // Returns a copy of the package in which only the arrange map is replaced.
        return vectorPackage with { ArrangeMap = map };
    }

    /// <summary>
    /// Only the automatic branch can return null. Manual, outside and inside placements always
    /// produce bounds, even when those bounds leave the plot or overlap other elements.
    /// </summary>
    private static Rectangle? FindLabelBounds(IPlotArrangeMap map,
                                             Rectangle vectorSpaceBounds,
                                             ILabelPlacement labelPlacement,
                                             Size labelSize,
                                             Rectangle referenceBounds)
    {

        // Outside example: point bounds starting at x=40 with width 20 and centre y 50, plus a
        // 30×10 label, give a rectangle at (64,45).
        return labelPlacement switch
        {
            LabelPlacementManualRelative manual =>
                new Rectangle(referenceBounds.Center + manual.Offset, labelSize),

            LabelPlacementOutside =>
                new Rectangle(referenceBounds.Right + c_margin,
                              referenceBounds.CenterY - labelSize.Height / 2,
                              labelSize.Width,
                              labelSize.Height),

            LabelPlacementInside =>
                new Rectangle(referenceBounds.CenterX - labelSize.Width / 2,
                              referenceBounds.CenterY - labelSize.Height / 2,
                              labelSize.Width,
                              labelSize.Height),

            _ =>
                PossibleLabelPositions(referenceBounds, labelSize)
                    .Where(x => vectorSpaceBounds.Contains(x))
                    .Where(x => !map.BoundingBoxCollides(x))
                    .Cast<Rectangle?>()
                    .DefaultIfEmpty(null)
                    .First()
        };
    }

    /// <summary>
    /// Yields positions lazily to the right, left, above and below the point, so FindLabelBounds
    /// stops at the first fit. Example: bounds (40,40,20,20) and a 30×10 label give (64,45),
    /// (6,45), (35,26) and (35,64).
    /// </summary>
    private static IEnumerable<Rectangle> PossibleLabelPositions(Rectangle referenceBounds, Size labelSize)
    {
        yield return new Rectangle(referenceBounds.Right + c_margin,
                                   referenceBounds.CenterY - (labelSize.Height / 2.0),
                                   labelSize.Width,
                                   labelSize.Height);

        yield return new Rectangle(referenceBounds.Left - c_margin - labelSize.Width,
                                   referenceBounds.CenterY - (labelSize.Height / 2.0),
                                   labelSize.Width,
                                   labelSize.Height);

        yield return new Rectangle(referenceBounds.CenterX - (labelSize.Width / 2.0),
                                   referenceBounds.Top - labelSize.Height - c_margin,
                                   labelSize.Width,
                                   labelSize.Height);

        yield return new Rectangle(referenceBounds.CenterX - (labelSize.Width / 2.0),
                                   referenceBounds.Bottom + c_margin,
                                   labelSize.Width,
                                   labelSize.Height);
    }

    /// <summary>
    /// Per-point layout data. Bounds is the circle's square box, NodeKey comes from the data
    /// point's node path, and Label is the point's label, which ArrangeLabels still tests for null.
    /// </summary>
    public sealed record ScatterSeriesData(Rectangle Bounds, ScatterPlotElementStyle Style, ISyntaxNodePath NodeKey, ChartLabel Label);
}
